/// <summary>
/// The SDK bridge's singleton base: the same one instance as WelbeVel.Singleton, found in the scene
/// or made on demand on a new GameObject named after the type (so SDK messages reach it).
/// </summary>
public class SingleData<T> : WelbeVel.Singleton<T> where T : UnityEngine.MonoBehaviour
{
}
