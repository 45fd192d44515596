// Stand-in for the CA USB key's managed library (a device that is not here). The "key" is the file
// CAKey.txt beside the exe: first line the PIN, second line the certificate number. No file means
// no key is inserted.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CATools
{
    public class CAManagedDll
    {
        private string[] key;
        private bool loggedIn;

        /// <summary>
        /// 0 when the key is present, 1 when it is not.
        /// </summary>
        public int Open()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CAKey.txt");
            if (!File.Exists(path))
            {
                return 1;
            }
            key = File.ReadAllLines(path);
            return 0;
        }

        public void Close()
        {
            key = null;
            loggedIn = false;
        }

        /// <summary>
        /// 0 for the right PIN; 1 when the key is not open, 2 for a wrong PIN.
        /// </summary>
        public int Login(string pin)
        {
            if (key == null)
            {
                return 1;
            }
            loggedIn = key[0].Trim() == pin;
            return loggedIn ? 0 : 2;
        }

        /// <summary>
        /// The certificate number; whichever item is asked for, it is the one item the key holds.
        /// </summary>
        public string GetCertInfoStr(int type)
        {
            return CertNo();
        }

        public string GetClientHelloStr()
        {
            CertNo();
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The certificate number and the MD5 of "certificate number:server random", joined by "-";
        /// the platform stand-in checks it the same way.
        /// </summary>
        public string GetClientAuthStr(string serverRandom)
        {
            string certNo = CertNo();
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(certNo + ":" + serverRandom.ToLower()));
            return certNo + "-" + BitConverter.ToString(hash).Replace("-", "").ToLower();
        }

        public void LoginOut()
        {
            loggedIn = false;
        }

        private string CertNo()
        {
            if (!loggedIn)
            {
                throw new InvalidOperationException("CA key is not logged in");
            }
            return key[1].Trim();
        }
    }
}
