/*
 * Fills an IDataRow and takes back result values as an IDataRow.
 */
namespace Special.Mathematics
{
	public interface IVariableProvider
	{
		void FillRow(IDataRow dataRow);
		void AcceptResult(IDataRow values);
	}
}
