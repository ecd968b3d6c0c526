/// <summary>
/// Holds a DataManager reference assigned on the component, with no logic.
/// </summary>
public class DataManagerStub : UnityEngine.MonoBehaviour
{
    public DataManager data;
}
