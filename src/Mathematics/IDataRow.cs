/*
 * A row of doubles indexed by variable provider, plus a separate constant.
 */
namespace Special.Mathematics
{
	public interface IDataRow
	{
		double this[IVariableProvider variable]{get; set;}
		double Constant{get;set;}
	}
}
