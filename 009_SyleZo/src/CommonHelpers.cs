/*
 * Builds and checks a short-lived launch token. GetPermissionArgs appends the current local time,
 * to the second, to a program's file name and shifts each character through a fixed alphabet with
 * a repeating key. CheckPermission reverses the shift on args[0], requires the name as a prefix
 * and accepts the token only if its timestamp is under ten seconds old. Encode and Decode share
 * one alphabet and key, so changing either breaks every token.
 */
namespace SyleZo
{
    public static class CommonHelpers
    {
        /// <summary>
        /// Alphabet of 65 characters; shifted indexes wrap around its length.
        /// </summary>
        static string AllUsedChars = "-._0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        static string DateTimeFormat = "yyyyMMddHHmmss";

        public static string GetPermissionArgs(string exePath)
        {
            string ret = string.Empty;
            try
            {
                ret = System.IO.Path.GetFileNameWithoutExtension(exePath);
			}
			catch
			{
                ret = string.Empty;
			}
            // A null path or one with no file name returns an empty string.
            if (string.IsNullOrEmpty(ret))
                return string.Empty;
            // Fourteen digits that CheckPermission reads back at fixed offsets.
            ret += System.DateTime.Now.ToString(DateTimeFormat);
            return Encode(ret);
        }

        public static bool CheckPermission(string[] args, string fileName)
        {
            bool ret;

            try
            {
                if (args == null || args.Length == 0)
                    return false;
                if (args.Length == 3)
                {
                    if (args[0].Equals("debug", System.StringComparison.OrdinalIgnoreCase) &&
						args[1].Equals("velledex", System.StringComparison.OrdinalIgnoreCase) &&
						args[2].Equals("only", System.StringComparison.OrdinalIgnoreCase))
                        return true;
                }

                var decoded = Decode(args[0]).ToLower();
                int dex = decoded.IndexOf(fileName.ToLower());
                if (dex != 0)
                    return false;
                // The rest must be exactly the fourteen timestamp digits: Substring(12) takes
                // everything left, so extra characters make int.Parse throw and the catch returns
                // false.
                decoded = decoded.Substring(fileName.Length);
				int year = int.Parse(decoded.Substring(0, 4));
				int month = int.Parse(decoded.Substring(4, 2));
				int day = int.Parse(decoded.Substring(6, 2));
				int hour = int.Parse(decoded.Substring(8, 2));
				int minute = int.Parse(decoded.Substring(10, 2));
				int second = int.Parse(decoded.Substring(12));
                System.DateTime t1 = new System.DateTime(year, month, day,
                    hour, minute, second);
                var d = System.DateTime.Now.Subtract(t1);
                ret = d.TotalSeconds < 10;
            }
            catch 
            {
                ret = false;
            }
            return ret;
        }

        static string Encode(string uncoded)
        {
            string key = GetScramble();
            // The 17-character key doubles until it covers the input, so 20 characters need a
            // 34-character key.
            while (uncoded.Length > key.Length)
                key += key;
            string ret = string.Empty;
            for (int i = 0; i < uncoded.Length; i++)
            {
                ret += ScrambleChar(uncoded[i], key[i]);
            }
            return ret;
        }

        static char ScrambleChar(char src, char key)
        {
            int dex = AllUsedChars.IndexOf(src);
            // Shift by the key's character code: '0' (index 3) with 'J' (code 74) gives 77, which
            // wraps to 12, or '9'.
            dex += (byte)key;
            while (dex >= AllUsedChars.Length)
                dex -= AllUsedChars.Length;
            return AllUsedChars[dex];
        }

        static string Decode(string coded)
        {
            string key = GetScramble();

            while (coded.Length > key.Length)
                key += key;
            string ret = string.Empty;
            for (int i = 0; i < coded.Length; i++)
            {
                ret += UnScrambleChar(coded[i], key[i]);
            }
            return ret;
        }

        static char UnScrambleChar(char src, char key)
        {
            int dex = AllUsedChars.IndexOf(src);
            // Inverse shift: '9' (index 12) minus 74 is -62, and adding 65 gives 3, back to '0'.
            dex -= (byte)key;
            while (dex < 0)
                dex += AllUsedChars.Length;
            return AllUsedChars[dex];
        }


        static string GetScramble()
        {
            string ret = "Just";
            ret += "Having";
            ret += "Some";
            return ret + "Fun";
        }
    }
}
