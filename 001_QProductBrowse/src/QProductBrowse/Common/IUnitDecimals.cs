/*
 * Contract for getting a decimal count per discipline and unit, returning a bool and the count
 * through an out parameter.
 */
namespace QProductBrowse.Common {
    using MagiQpdSrv;

    public interface IUnitDecimals {

        bool getDecimalCount(disciplineId discipline, unitId unit, out int decCount);
    }
}
