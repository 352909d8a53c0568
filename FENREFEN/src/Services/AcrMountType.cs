
/*
 * Three mount variants, numbered 0 to 2 in declaration order.
 */
namespace FENREFEN.Services
{
    enum AcrMountType
    {
        CDK700v1,
        CDK700v2,
        WELVARIA,
    }
}
