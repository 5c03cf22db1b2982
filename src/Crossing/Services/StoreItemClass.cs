/*
 * Store item classes; None is the only member.
 */
namespace Crossing.Services
{
    public enum StoreItemClass
    {
        None
    }
}
