/*
 * Contract for objects that report a string identifier and a string description.
 */
namespace TaldaLia.Auxiliary
{
    public interface IDebugObject
    {
        string Identifier();
        string Description();
    }
}
