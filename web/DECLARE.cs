/*
 * Declares an empty public class with only a parameterless constructor.
 */
using System.Web;

public class DECLARE
{
	public DECLARE()
	{
	}
}
