using System.Configuration;
using System.Drawing;

namespace Ixnomex.CloudPrinter.Properties
{
    /// <summary>
    /// The main window's own settings; the designer binds the form's Location to Settings1.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point Settings1
        {
            get { return (Point)this[nameof(Settings1)]; }
            set { this[nameof(Settings1)] = value; }
        }
    }
}
