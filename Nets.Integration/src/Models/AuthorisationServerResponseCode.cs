/*
 * Holds one named string constant for comparing authorisation server response codes.
 */
namespace Nets.Integration.Models
{
    internal class AuthorisationServerResponseCode
    {
        public const string WrongPin = "55";
    }
}
