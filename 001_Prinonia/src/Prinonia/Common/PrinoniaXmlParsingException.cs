namespace Prinonia.Common
{
}
