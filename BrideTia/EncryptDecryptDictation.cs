/*
 * Encrypts and decrypts dictation files with Rijndael in CBC mode, copying one byte at a time
 * between files. The key and IV come from PasswordDeriveBytes over a password string. Encryption
 * uses the user name; decryption uses GlobalSession.DecryptionKey, which falls back to the user
 * name when it is empty. A file therefore decrypts correctly only with the same password string
 * that encrypted it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Android.Util;
using eRecordBusiness.Model;

namespace BrideTia
{
    public static class EncryptDecryptDictation
    {
        public static void EncryptFile(string inputFile, string outputFile)
        {

            try
            {
                RijndaelManaged RMCrypto = new RijndaelManaged();
                string concName = GlobalSession.UserName;

                RMCrypto.Mode = CipherMode.CBC;
                byte[] salt = new byte[8];

                PasswordDeriveBytes pdb = new PasswordDeriveBytes(concName, salt);
                // The IV is drawn before the key from the same derived byte stream, so the IV
                // takes the first 16 bytes and the key the next 32. Swapping the two calls would
                // change both values, and files encrypted the old way would no longer decrypt.
                RMCrypto.IV = pdb.GetBytes(16);
                RMCrypto.Key = pdb.GetBytes(32);


                // The output file is created or overwritten before the input is opened, so a
                // missing input file still leaves a created output file behind.
                using (FileStream fsCrypt = new FileStream(outputFile,
                    FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                using (CryptoStream cs = new CryptoStream(fsCrypt,
                    RMCrypto.CreateEncryptor(RMCrypto.Key, RMCrypto.IV),
                    CryptoStreamMode.Write))
                using (FileStream fsIn = new FileStream(inputFile,
                    FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    int data;
                    while ((data = fsIn.ReadByte()) != -1)
                        cs.WriteByte((byte)data);


                    cs.Flush();
                    fsIn.Close();
                    // Closing the CryptoStream writes the final padded block; Flush alone does
                    // not.
                    cs.Close();
                    fsCrypt.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Error("File Encription", ex.Message);
                // Logs the error and rethrows, so the caller still sees the failure.
                throw;
            }

        }


        public static void DecryptFile(string inputFile, string outputFile)
        {

            try
            {

                RijndaelManaged RMCrypto = new RijndaelManaged();
                RMCrypto.Mode = CipherMode.CBC;

                byte[] salt = new byte[8];

                // The fallback is written into GlobalSession, so later calls keep using the user
                // name until DecryptionKey is set to something else.
                if ((string.IsNullOrEmpty(GlobalSession.DecryptionKey)))
                {
                    GlobalSession.DecryptionKey = GlobalSession.UserName;
                  
                }


                PasswordDeriveBytes pdb = new PasswordDeriveBytes(GlobalSession.DecryptionKey, salt);
                RMCrypto.Padding = PaddingMode.Zeros;
                // Uses the same draw order as EncryptFile, IV first and key second. The two
                // methods must keep this order in step.
                RMCrypto.IV = pdb.GetBytes(16);
                RMCrypto.Key = pdb.GetBytes(32);


                FileStream fsCrypt = new FileStream(inputFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                CryptoStream cs = new CryptoStream(fsCrypt, RMCrypto.CreateDecryptor(RMCrypto.Key, RMCrypto.IV), CryptoStreamMode.Read);

                FileStream fsOut = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

                int data;


                while ((data = cs.ReadByte()) != -1)
                {
                    fsOut.WriteByte((byte)data);

                }

                fsOut.Close();
                cs.Close();
                fsCrypt.Close();
            }
            catch (CryptographicException ex)
            {
                // Only a CryptographicException is logged here. File errors such as a missing
                // input propagate without logging.
                Log.Error("Decreption File", ex.Message);
                throw; }
        }

    }
}
