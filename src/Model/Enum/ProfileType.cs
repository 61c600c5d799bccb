/*
 * Distinguishes import profiles from export profiles.
 */
namespace calsaRa.Controller
{
    public enum ProfileType
    {
        IMPORT,
        EXPORT
    }
}
