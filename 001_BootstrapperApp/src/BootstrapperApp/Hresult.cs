/*
 * Treats any non-negative integer status as success, the HRESULT convention.
 */
namespace BootstrapperApp;

class Hresult
{
    public static bool Succeeded(int status) { return status >= 0; }
}
