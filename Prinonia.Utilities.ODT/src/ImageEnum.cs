/*
 * Identifies two images, Logo and AdressInfo, usable only inside this assembly.
 */
namespace Prinonia.Utilities.ODT
{
    internal enum ImageEnum
    {
        Logo,
        AdressInfo
    }
}
