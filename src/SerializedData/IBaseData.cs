namespace SerializedData
{
	/// <summary>
	/// Marks the saved-data records; BaseData implements it. No caller reaches BaseData through
	/// it, so it declares nothing.
	/// </summary>
	public interface IBaseData
	{
	}
}
