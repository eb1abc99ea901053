/*
 * Sends one record and reports whether it was accepted; ApmDataReporter implements it.
 */
using System.Threading.Tasks;

namespace ApmDataCollection
{
    public interface IDataReporter
    {
        Task<bool> ReportDataAsync(ApmData data);
    }
}
