/*
 * Lets callers define their own performance kinds; the returned string becomes ApmData.Type5.
 */
namespace ApmDataCollection
{
    public interface IPerformanceType
    {
        string ToCategoryString();
    }
}
