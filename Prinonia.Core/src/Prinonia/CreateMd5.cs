using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Prinonia
{
    namespace Test
    {
        namespace Structure
        {
            public class CreateMd5
            {
                /// <summary>
                ///     Gets an MD5 hash from a file with the absolute path in the
                ///     filesystem.
                /// </summary>
                /// <param name="file">Absolute path of the file to be processed.</param>
                /// <returns>An MD5 hash as a string, or null for a missing file or an IOException.</returns>
                public string md5(string file)
                {
                    string digest = null;
                    var sb = new StringBuilder();

                    if (new FileInfo(file).Exists)
                    {
                        try
                        {
                            FileStream fileStream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read);

                            // Each byte becomes two uppercase hex digits, giving a 32-character
                            // string for the 16-byte MD5 hash.
                            foreach (byte b in new MD5CryptoServiceProvider().ComputeHash(fileStream))
                            {
                                sb.Append(b.ToString("X2"));
                                digest = sb.ToString();
                            }

                            fileStream.Flush();
                            fileStream.Close();
                        }
                        catch (IOException)
                        {
                        }

                        return digest;
                    }

                    return digest;
                }
            }
        }
    }
}
