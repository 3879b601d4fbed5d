/*
 * Packs a version, a level and a seed into a short text code, and reads such a code back. Each
 * number is written in base 27 using the characters of encodeChars, least significant digit first.
 * The three parts are joined by 'L', which is not one of the digit characters. GetCode builds a
 * code from the current fields. SetCode uppercases, splits and decodes a code, replacing the
 * fields. ForceSeed overrides the seed that the constructor took from the clock.
 */
using System;
using System.Text;

namespace TaldeDex.Internal
{
    public class RandomSeedEncoder
    {
        int seed;
        int version;
        int level;

		/// <summary>
		/// 27 digit characters, where each character's position in the array is its digit value.
		/// </summary>
		private static char[] encodeChars = new char[]{'2','3','4','6','7','8','9','A','B','C','D','E','F','G','H','J','K','M','N','P','Q','R','T','W','X','Y','Z'};
		private static int targetBase = encodeChars.Length;
		private static char separatorChar = 'L';

        public RandomSeedEncoder(int version, int level)
        {
            // The seed is the current clock ticks cast to int and passed through Math.Abs.
            seed = Math.Abs((int)DateTime.Now.Ticks);
            this.version = version;
            this.level = level;
        }

        public int Seed 
		{ 
			get
			{
				return seed;
			}
			private set { }
		}

        public int Version 
		{ 
			get
			{
				return version;
			}
			private set { }
		}

        public int Level 
		{ 
			get
			{
				return level;
			}
			private set { }
		}

		public override string ToString ()
		{
			return string.Format ("[RandomSeedEncoder version={0}, seed={1}, level={2}]", version, seed, level);
		}

        public string GetCode()
        {
            StringBuilder hashedString = new StringBuilder();

            IntToString(version, hashedString);
            hashedString.Append(separatorChar);
            IntToString(level, hashedString);
            hashedString.Append(separatorChar);
            IntToString(seed, hashedString);

            return hashedString.ToString();
        }

        public Boolean SetCode(string code)
        {
            // Uppercasing lets lower-case codes decode, and exactly three parts are required.
            var seeds = code.ToUpper().Split(separatorChar);
            if (seeds.Length != 3) return false;

            // Fields are replaced one at a time, so a failure on a later part leaves the earlier
            // fields already changed.
            version = StringToInt(seeds[0]);
            if (version == -1) return false;

            level = StringToInt(seeds[1]);
            if (level == -1) return false;

            seed = StringToInt(seeds[2]);
            if (seed == -1) return false;

            return true;
        }

        public void ForceSeed(int seed)
        {
            this.seed = seed;
        }

        private void IntToString(int value, StringBuilder str)
        {
            // The do-while writes at least one digit, so 0 becomes "2". For 30, it writes 30 % 27
            // = 3 ('6') and then 1 ('3'), giving "63".
            do
            {
                str.Append(encodeChars[value % targetBase]);
                value = value / targetBase;
            } while (value > 0);
        }

        private int StringToInt(string str)
        {
            int value = 0;
            int digits = 0;
            foreach (char c in str)
            {
                int digit = CharToDigit(c);
                if (digit == -1) return -1;

                // Digit i is weighted by 27^i, which reverses IntToString: "63" gives 3 + 1 × 27 =
                // 30.
                value += digit * (int)Math.Pow(targetBase, digits++);
            }

            return value;
        }

        private int CharToDigit(char c)
        {
            for (int i = 0; i < encodeChars.Length; i++)
            {
                if (encodeChars[i] == c)
                    return i;
            }

            // -1 marks any character outside the table, including the separator.
            return -1;
        }
    }
}
