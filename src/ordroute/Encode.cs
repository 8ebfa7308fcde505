/*
 * Turns an order number into an encrypted token and back. Encoding appends a comma, six random
 * digits and their digit sum before encrypting; decoding decrypts, checks that sum and returns the
 * order number only when it matches. Key.Encryption and Key.Decryption from the Encryption
 * library, both called with 256, perform the transformation.
 */
using Encryption;

namespace GeoWcfLibrary.ordroute
{
    public class Encode
    {
        public string GetEncodePro(string proNo)
        {
            string result = "";

            string secCode = GetLessTenNumsString(6);

            // For proNo A123 and code 407215 the digit sum is 19, giving A123,40721519.
            string source = proNo + "," + secCode + GetSum(secCode);

            Encryption.Keys.Key key = new Encryption.Keys.Key();
            result = key.Encryption(256, source);

            return result;
        }

        /// <summary>
        /// 湊成指定長度的小於十的數字字串(主要使用在取得securecode)
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public string GetLessTenNumsString(int count)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(count);
            System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
            byte[] buffer = new byte[4];

            int code = 0;

            for (int i = 0; i < count; i++)
            {
                random.GetBytes(buffer);
                // A fresh 4-byte random value reduced modulo 10 gives one digit from 0 to 9 on
                // each pass; a count of 0 returns an empty string.
                code = (int)(System.BitConverter.ToUInt32(buffer, 0) % 10);
                sb.Append(code);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 計算各位數字之和(十位)
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public int GetSum(string code)
        {
            int len = code.Length;
            int sum = 0;

            for (int i = 0; i < len; i++)
            {
                string item = code.Substring(i, 1);
                try
                {
                    sum += int.Parse(item);
                }
                catch
                {
                    // Any character that is not a digit makes the result -1, a value no real digit
                    // sum can reach.
                    return -1;
                }
            }

            return sum;
        }

        public static string Decryption(string ord)
        {
            string result = "";

            Encryption.Keys.Key key = new Encryption.Keys.Key();
            string dec = key.Decryption(256, ord);
            string[] arr = dec.Split(',');
            if (arr.Length > 1)
            {
                // More than six characters are needed so that a sum follows the six-digit code;
                // A123,407215 with no sum returns an empty string.
                if (arr[1].Length > 6)
                {
                    string secCode = arr[1].Substring(0, 6);
                    string sum = arr[1].Substring(6);
                    int sumNum = 0;
                    try
                    {
                        sumNum = System.Convert.ToInt32(sum);
                    }
                    catch
                    {
                        // A non-numeric sum part also yields the empty string, the same value as
                        // every other failure.
                        return result;
                    }

                    bool flag = CheckSum(secCode, sumNum);

                    if (flag) result = arr[0];
                }
            }

            return result;
        }

        /// <summary>
        /// 檢查碼
        /// </summary>
        /// <param name="code"></param>
        /// <param name="in_sum"></param>
        /// <returns></returns>
        public static bool CheckSum(string code, int in_sum)
        {
            int len = code.Length;
            int sum = 0;

            for (int i = 0; i < len; i++)
            {
                string item = code.Substring(i, 1);
                try
                {
                    sum += int.Parse(item);
                }
                catch
                {
                    return false;
                }
            }

            // An empty code sums to 0, so it passes only when in_sum is 0.
            if (in_sum != sum) return false;

            return true;
        }

    }
}
