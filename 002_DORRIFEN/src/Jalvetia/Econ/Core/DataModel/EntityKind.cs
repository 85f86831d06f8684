/*
 * Tags the kind of data-model entity, with explicit values zero to nine and zero meaning
 * Undefined.
 */
namespace Jalvetia.Econ.Core.DataModel
{
    internal enum EntityKind
    {
        Undefined = 0,
        BuildingBlockSubCmp = 1,
        BuildingBlock = 2,
        FunctionalBlockType = 3,
        FunctionalBlockArray = 4,
        ConcreteFunctionalBlock = 5,
        FunctionalBlockLoadFlag = 6,
        AbstractParameter = 7,
        ConcreteParameter = 8,
        EnumDefinition = 9
    }
}
