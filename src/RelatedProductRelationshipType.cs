/*
 * Kinds of link between related products, with explicit values 0 to 3.
 */
namespace Miravia.Application
{
    public enum RelatedProductRelationshipType
    {
        BaseMatch = 0,
        LidMatch = 1,
        SoldTogether = 2,
        Alternative = 3,
    }
}
