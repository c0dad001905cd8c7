/*
 * Holds program-wide constant values in one static class for shared use.
 */
namespace BootstrapperApp;

static class Constants
{
    public const string EMPTY_STRING = "";
}
