/*
 * Locates the service's settings file, its backup and the serial file in the folder of the
 * assembly holding this class, and holds the byte key and IV named for encrypting the settings.
 */
using System.IO;

namespace Torrivio.Activation.Service
{
    public static class Consts
    {
        /// <summary>
        /// Tests that run the service in-process therefore use the same files as the service.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(Consts).Assembly.Location);

        public static readonly string FileServiceSettings = Path.Combine(Folder, "Settings.dat");
        public static readonly string FileServiceSettingsBackup = Path.Combine(Folder, "Settings.bak");
        public static readonly string FileServiceSerial = Path.Combine(Folder, "Serial.txt");

        public static readonly byte[] CryptServiceSettingsKey =
        {
            0x52, 0xCF, 0x5F, 0xD7, 0x4F, 0xB4, 0x49, 0x0C, 0xF5, 0x47, 0xC3, 0x74,
            0xFE, 0x3F, 0x7D, 0xAD, 0x2A, 0x8B, 0x9B, 0x22, 0xE6, 0x58, 0x75, 0x92
        };

        public static readonly byte[] CryptServiceSettingsIV = { 0x5E, 0x29, 0xB7, 0x04, 0xD8, 0x63, 0xFA, 0x1C };
    }
}
