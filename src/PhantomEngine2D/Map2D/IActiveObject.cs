/*
 * Map tile and base object that also carries a read-only Id.
 */
using PhantomEngine2D.BaseObjects;


namespace PhantomEngine2D.Map2D;

public interface IActiveObject : ITile, IBaseObject
{
    int Id { get; }
}
