/*
 * Keeps a licensing-style state record (serial, activation and expiry flags, several timestamps)
 * in a TripleDES-encrypted, BinaryFormatter-serialized file with a backup copy. The constructor
 * loads the main file, falls back to the backup, and creates a fresh record when neither file is
 * found. Any other failure leaves a reset record marked expired. A serial dropped in a separate
 * file is read once, then that file is deleted. Public properties read and write the shared
 * in-memory record under a lock, and nothing reaches disk until Save() is called.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Torrivio.Activation.Service
{
    public class Settings
    {
        /// <summary>
        /// The whole instance is what gets serialized, so adding, removing or renaming a property
        /// changes the file format that existing files must still match.
        /// </summary>
        [Serializable]
        private class Data
        {
            public bool IsExpired { get; set; }
            public string Serial { get; set; }
            public bool IsActivated { get; set; }
            public DateTime InstallDt { get; set; }
            public DateTime LastSystemDt { get; set; }
            public DateTime LastReminderDt { get; set; }
            public DateTime LastExpirationDt { get; set; }
            public bool DisableSoftwareOnTimer { get; set; }
        }

        private sealed class DataBinder : SerializationBinder
        {
            /// <summary>
            /// Accepts only the Data type and ignores the assembly name. Any other type named in
            /// the stream throws a SerializationException, which Load() treats like a damaged file
            /// and answers by trying the backup.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Data).FullName)
                {
                    return typeof(Data);
                }
                throw new SerializationException("Unexpected type in settings file: " + typeName);
            }
        }

        /// <summary>
        /// Created here so the property locks have an object before Load runs. Load replaces it
        /// with the deserialized instance.
        /// </summary>
        private Data _data = new Data();

        /// <summary>
        /// Every property follows the same pattern: it takes the lock on the current Data instance
        /// and reads or writes one field, without saving.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                lock (_data)
                {
                    return _data.IsExpired;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.IsExpired = value;
                }
            }
        }

        public string Serial
        {
            get
            {
                lock (_data)
                {
                    return _data.Serial;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.Serial = value;
                }
            }
        }

        public bool IsActivated
        {
            get
            {
                lock (_data)
                {
                    return _data.IsActivated;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.IsActivated = value;
                }
            }
        }

        public DateTime InstallDt
        {
            get
            {
                lock (_data)
                {
                    return _data.InstallDt;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.InstallDt = value;
                }
            }
        }

        public DateTime LastSystemDt
        {
            get
            {
                lock (_data)
                {
                    return _data.LastSystemDt;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.LastSystemDt = value;
                }
            }
        }

        public DateTime LastReminderDt
        {
            get
            {
                lock (_data)
                {
                    return _data.LastReminderDt;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.LastReminderDt = value;
                }
            }
        }

        public DateTime LastExpirationDt
        {
            get
            {
                lock (_data)
                {
                    return _data.LastExpirationDt;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.LastExpirationDt = value;
                }
            }
        }

        public bool DisableSoftwareOnTimer
        {
            get
            {
                lock (_data)
                {
                    return _data.DisableSoftwareOnTimer;
                }
            }

            set
            {
                lock (_data)
                {
                    _data.DisableSoftwareOnTimer = value;
                }
            }
        }

        public Settings()
        {
            try
            {
                try
                {
                    // A missing main file makes Load() try the backup. Only when that is missing
                    // too does the FileNotFoundException reach the Create branch below.
                    Load();
                    // A serial left by the installer overrides the loaded one, and the state is
                    // saved at once so the change outlives the deleted serial file.
                    if (File.Exists(Consts.FileServiceSerial))
                    {
                        GetSerialFromInstaller();
                        Save();
                    }
                }
                catch (FileNotFoundException)
                {
                    Create();
                }
            }
            catch
            {
                // Any other failure, such as both files being unreadable or Create failing, resets
                // every field and then marks the record expired before writing it out.
                InitData();
                IsExpired = true;
                Save();
            }
        }

        /// <summary>
        /// Sets each field to its default, with DateTime.MinValue for every timestamp. Callers set
        /// whatever else they need afterwards.
        /// </summary>
        private void InitData()
        {
            IsExpired = false;
            Serial = string.Empty;
            IsActivated = false;
            InstallDt = DateTime.MinValue;
            LastSystemDt = DateTime.MinValue;
            LastReminderDt = DateTime.MinValue;
            LastExpirationDt = DateTime.MinValue;
            DisableSoftwareOnTimer = false;
        }

        private void GetSerialFromInstaller()
        {
            if (File.Exists(Consts.FileServiceSerial))
            {
                // Surrounding whitespace, such as a trailing newline, is trimmed from the serial.
                Serial = File.ReadAllText(Consts.FileServiceSerial).Trim();
            }
            // Runs even when the file is absent, so Create can call this unconditionally and
            // Serial just stays empty.
            File.Delete(Consts.FileServiceSerial);
        }

        private void Create()
        {
            InitData();
            GetSerialFromInstaller();
            // Stored in UTC, and set only here, so a later load keeps the original install time.
            InstallDt = DateTime.UtcNow;
            Save();
        }

        private void Load(string filename)
        {
            Stream fs = File.OpenRead(filename);
            TripleDESCryptoServiceProvider d = new TripleDESCryptoServiceProvider();
            // Key and IV must match the ones Save(string) encrypts with, or deserialization fails
            // and Load() falls back to the backup.
            CryptoStream cs = new CryptoStream(fs, d.CreateDecryptor(Consts.CryptServiceSettingsKey, Consts.CryptServiceSettingsIV), CryptoStreamMode.Read);
            try
            {
                _data = (Data)new BinaryFormatter { Binder = new DataBinder() }.Deserialize(cs);
            }
            finally
            {
                // The file is closed first, as closing the CryptoStream over damaged data throws.
                fs.Close();
                cs.Close();
            }
        }

        private void Load()
        {
            try
            {
                Load(Consts.FileServiceSettings);
            }
            catch
            {
                // If the backup cannot be read either, its exception goes on to the constructor.
                // On success the main file is rebuilt from the backup's data.
                Load(Consts.FileServiceSettingsBackup);
                Save(Consts.FileServiceSettings);
            }
        }

        private void Save(string filename)
        {
            Stream fs = File.Create(filename);
            TripleDESCryptoServiceProvider d = new TripleDESCryptoServiceProvider();
            CryptoStream cs = new CryptoStream(fs, d.CreateEncryptor(Consts.CryptServiceSettingsKey, Consts.CryptServiceSettingsIV), CryptoStreamMode.Write);
            try
            {
                new BinaryFormatter().Serialize(cs, _data);
                // Writes the final padded block. Without it the file ends short and will not
                // decrypt.
                cs.FlushFinalBlock();
                fs.Flush();
            }
            finally
            {
                cs.Close();
                fs.Close();
            }
        }

        public void Save()
        {
            lock (_data)
            {
                // The backup is rotated first. The old backup is removed, then the current main
                // file is copied over, so the backup holds the previous saved state.
                if (File.Exists(Consts.FileServiceSettingsBackup))
                {
                    File.Delete(Consts.FileServiceSettingsBackup);
                }
                if (File.Exists(Consts.FileServiceSettings))
                {
                    File.Copy(Consts.FileServiceSettings, Consts.FileServiceSettingsBackup);
                }
                Save(Consts.FileServiceSettings);
                // On the first save there was no main file to copy, so the same data is also
                // written as the backup, leaving both files present afterwards.
                if (!File.Exists(Consts.FileServiceSettingsBackup))
                {
                    Save(Consts.FileServiceSettingsBackup);
                }
            }
        }
    }
}
