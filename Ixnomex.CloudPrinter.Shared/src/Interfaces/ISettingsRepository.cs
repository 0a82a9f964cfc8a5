/*
 * Typed key-value settings store; the helpers read string values such as the printer name and API
 * settings through Get.
 */
namespace Ixnomex.CloudPrinter.Shared.Interfaces;

public interface ISettingsRepository
{
    void Update<T>(string key, T value);
    T Get<T>(string key);
}
