/*
 * Priorities written to ApmData.Priority: performance Low, errors and exceptions Normal, crashes
 * High.
 */
namespace ApmDataCollection
{
    public enum DataLevel
    {
        Low = 100,
        Normal = 500,
        High = 1000
    }
}
