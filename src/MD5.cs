using System;
using System.Text;

/// <summary>
/// MD5 digests for the tokens of the account pages.
/// </summary>
public class MD5
{
    /// <summary>
    /// The MD5 of the UTF-8 bytes of text as 32 lowercase hex digits: "abc" gives
    /// "900150983cd24fb0d6963f7d28e17f72".
    /// </summary>
    public static string GetMd5String(string text)
    {
        byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
        StringBuilder builder = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("x2"));
        }
        return builder.ToString();
    }
}
