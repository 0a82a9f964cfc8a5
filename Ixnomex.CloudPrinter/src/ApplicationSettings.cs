/*
 * Holds the program's user settings as one process-wide object, and its indexer reads, writes and
 * Save all run under one static lock. Each typed property goes through the overridden indexer by
 * its own name, so it takes the same lock that key access from SettingsRepository takes when
 * handed this object. Save first re-assigns every property to its current value and then lets the
 * base class write the file, all inside the lock. Integer and boolean properties unbox the stored
 * object, so the value kept under their key has to be of exactly that type.
 */
using System.Configuration;

namespace Ixnomex.CloudPrinter
{
    /// <summary>
    /// The program's user settings, kept between runs by Save(); the terminals read them by key through
    /// SettingsRepository. JSON lists are kept as text.
    /// </summary>
    public sealed class ApplicationSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Default is the one instance that ApplicationSettingsHelper sets and saves through.
        /// </summary>
        public static ApplicationSettings Default { get; } = (ApplicationSettings)Synchronized(new ApplicationSettings());

        /// <summary>
        /// Static, so every ApplicationSettings instance shares this one lock, not only Default.
        /// </summary>
        private static readonly object saveLock = new object();

        /// <summary>
        /// Reads, sets and saves one at a time: the terminals read, set and save from their own threads while the UI
        /// thread does, and under Mono two saves at once leave user.config empty and two first reads fill the values at
        /// once. Mono writes a setting that still holds its default without its value, so each is given its value first.
        /// </summary>
        public override object this[string propertyName]
        {
            get
            {
                lock (saveLock)
                {
                    // Returns the boxed value; the typed getters below cast it, so a value of the
                    // wrong type only fails at that cast.
                    return base[propertyName];
                }
            }
            set
            {
                lock (saveLock)
                {
                    // The base setter raises SettingChanging first, and a handler that cancels it
                    // leaves the old value; the lock is held throughout.
                    base[propertyName] = value;
                }
            }
        }

        public override void Save()
        {
            lock (saveLock)
            {
                // Example: a PlustekMode that was never changed still holds its default Color;
                // assigning it to itself here makes it a set value, so it is written out with
                // Color rather than without a value.
                foreach (SettingsProperty property in Properties)
                {
                    // This goes through the overridden indexer again while the lock is already
                    // held; a C# lock is reentrant for the same thread, so it does not deadlock.
                    this[property.Name] = this[property.Name];
                }
                // Writing inside the lock keeps any other thread from reading or setting a value
                // between the re-assignment above and the write.
                base.Save();
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Identifier
        {
            get { return (string)this[nameof(Identifier)]; }
            set { this[nameof(Identifier)] = value; }
        }

        /// <summary>
        /// The string default is converted to the declared int type, so a fresh install reads 0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DanbaseResellerId
        {
            get { return (int)this[nameof(DanbaseResellerId)]; }
            set { this[nameof(DanbaseResellerId)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DanbaseApiKey
        {
            get { return (string)this[nameof(DanbaseApiKey)]; }
            set { this[nameof(DanbaseApiKey)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DanbasePrinters
        {
            get { return (string)this[nameof(DanbasePrinters)]; }
            set { this[nameof(DanbasePrinters)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DanbookingHost
        {
            get { return (string)this[nameof(DanbookingHost)]; }
            set { this[nameof(DanbookingHost)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DanbookingCompanyId
        {
            get { return (int)this[nameof(DanbookingCompanyId)]; }
            set { this[nameof(DanbookingCompanyId)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DanbookingApiKey
        {
            get { return (string)this[nameof(DanbookingApiKey)]; }
            set { this[nameof(DanbookingApiKey)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DanbookingPrinters
        {
            get { return (string)this[nameof(DanbookingPrinters)]; }
            set { this[nameof(DanbookingPrinters)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DanplannerPaymentTerminalOperator
        {
            get { return (int)this[nameof(DanplannerPaymentTerminalOperator)]; }
            set { this[nameof(DanplannerPaymentTerminalOperator)] = value; }
        }

        /// <summary>
        /// Holds the JSON text of a list, written by
        /// ApplicationSettingsHelper.SaveDanplannerPaymentTerminals, which serializes the list and
        /// saves at once.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DanplannerPaymentTerminals
        {
            get { return (string)this[nameof(DanplannerPaymentTerminals)]; }
            set { this[nameof(DanplannerPaymentTerminals)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PlustekActive
        {
            get { return (bool)this[nameof(PlustekActive)]; }
            set { this[nameof(PlustekActive)] = value; }
        }

        /// <summary>
        /// PlustekScannerHelper turns grayscale on only when this is exactly Gray; any other text,
        /// Color included, turns it off.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Color")]
        public string PlustekMode
        {
            get { return (string)this[nameof(PlustekMode)]; }
            set { this[nameof(PlustekMode)] = value; }
        }

        /// <summary>
        /// SetScannerProperties applies PlustekMode only when this equals ScannerDevice.DeviceName,
        /// so until it is set to that name the mode is not applied.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PlustekDeviceName
        {
            get { return (string)this[nameof(PlustekDeviceName)]; }
            set { this[nameof(PlustekDeviceName)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AutoPrint
        {
            get { return (bool)this[nameof(AutoPrint)]; }
            set { this[nameof(AutoPrint)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LogFolderPath
        {
            get { return (string)this[nameof(LogFolderPath)]; }
            set { this[nameof(LogFolderPath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ReceiptPrinter
        {
            get { return (string)this[nameof(ReceiptPrinter)]; }
            set { this[nameof(ReceiptPrinter)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TransactionInfo
        {
            get { return (string)this[nameof(TransactionInfo)]; }
            set { this[nameof(TransactionInfo)] = value; }
        }

        /// <summary>
        /// Set and saved at once by
        /// ApplicationSettingsHelper.SetObsarenPaymentTerminalCurrentStepTo.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ObsarenPaymentTerminalCurrentStep
        {
            get { return (int)this[nameof(ObsarenPaymentTerminalCurrentStep)]; }
            set { this[nameof(ObsarenPaymentTerminalCurrentStep)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ObsarenPendingPaymentRequest
        {
            get { return (string)this[nameof(ObsarenPendingPaymentRequest)]; }
            set { this[nameof(ObsarenPendingPaymentRequest)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ObsarenPaymentTerminalLastTransactionIdentifier
        {
            get { return (string)this[nameof(ObsarenPaymentTerminalLastTransactionIdentifier)]; }
            set { this[nameof(ObsarenPaymentTerminalLastTransactionIdentifier)] = value; }
        }

        /// <summary>
        /// Written as text by ApplicationSettingsHelper.SaveAnswerFileLastWriteTimeInSettings, day
        /// first and with milliseconds; empty until the first save.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ObsarenPaymentTerminalAnswerFileLastWriteTime
        {
            get { return (string)this[nameof(ObsarenPaymentTerminalAnswerFileLastWriteTime)]; }
            set { this[nameof(ObsarenPaymentTerminalAnswerFileLastWriteTime)] = value; }
        }

        /// <summary>
        /// Same text format, written by SaveCommandFileLastWriteTimeInSettings.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ObsarenPaymentTerminalCommandFileLastWriteTime
        {
            get { return (string)this[nameof(ObsarenPaymentTerminalCommandFileLastWriteTime)]; }
            set { this[nameof(ObsarenPaymentTerminalCommandFileLastWriteTime)] = value; }
        }
    }
}
