/*
 * Empty base type; DataUtil.ClearAllTableCache finds table classes as its direct subclasses.
 */
namespace SDATA
{
    public class BaseData
    {
    }
}
