/*
 * Converts an int to English words through Words, which handles values below 20, below 100 and
 * below 1000 directly and splits larger ones at the largest power of a thousand, recursing on both
 * parts.
 */
namespace NumberText
{
    /// <summary>
    /// Writes a whole number in English words, e.g. 1234567 gives "one million two hundred thirty four
    /// thousand five hundred sixty seven".
    /// </summary>
    public class NumberText
    {
        static readonly string[] ones = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
        static readonly string[] tens = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };
        static readonly string[] scales = { " thousand", " million", " billion" };

        public string ToText(int num)
        {
            // Negating after widening to long keeps int.MinValue in range: -2147483648 becomes
            // 2147483648, written as "minus two billion ...".
            return num < 0 ? "minus " + Words(-(long)num) : Words(num);
        }

        static string Words(long n)
        {
            if (n < 20)
                return ones[n];
            if (n < 100)
                return tens[n / 10] + (n % 10 > 0 ? " " + ones[n % 10] : "");
            if (n < 1000)
                return ones[n / 100] + " hundred" + (n % 100 > 0 ? " " + Words(n % 100) : "");
            long unit = 1000;
            int scale = 0;
            // For 1234567, unit grows from 1000 to 1000000 and scale becomes 1, giving "one" plus
            // " million" plus the words for 234567.
            while (n / unit >= 1000)
            {
                unit *= 1000;
                scale++;
            }
            return Words(n / unit) + scales[scale] + (n % unit > 0 ? " " + Words(n % unit) : "");
        }
    }
}
