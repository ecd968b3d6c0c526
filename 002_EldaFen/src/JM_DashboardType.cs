/// <summary>
/// The dashboard's boxes; no value is named anywhere in the code.
/// </summary>
public enum JM_DashboardType
{
}
