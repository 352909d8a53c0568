
/*
 * Two controller kinds, numbered 0 and 1 in declaration order.
 */
namespace FENREFEN.Services
{
    enum ElmoControllerType
    {
        Twitter,
        Bassoon,
    }
}
