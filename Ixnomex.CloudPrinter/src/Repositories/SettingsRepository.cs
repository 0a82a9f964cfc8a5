using System.Configuration;
using Ixnomex.CloudPrinter.Shared.Interfaces;

namespace Ixnomex.CloudPrinter.Repositories
{
    /// <summary>
    /// Reads and writes the program's settings by key; each update is saved at once.
    /// </summary>
    public class SettingsRepository : ISettingsRepository
    {
        private readonly ApplicationSettingsBase _settings;

        public SettingsRepository(ApplicationSettingsBase settings)
        {
            _settings = settings;
        }

        public T Get<T>(string key)
        {
            return (T)_settings[key];
        }

        public void Update<T>(string key, T value)
        {
            _settings[key] = value;
            _settings.Save();
        }
    }
}
