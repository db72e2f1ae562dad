/*
 * Adds int.ToText(), which hands the number to a new NumberText instance.
 */
namespace NumberText
{
   public static class NumberTextExtensionMethod
	{
		public static string ToText(this int num)
		{
			NumberText textobj = new NumberText();
			return textobj.ToText(num);
		}
	}
}
