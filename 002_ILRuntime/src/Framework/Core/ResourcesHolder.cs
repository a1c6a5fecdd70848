/*
 * Holds one asset of type T, which LoadAsync fills through its callback.
 */
namespace Framework.Core
{
	public class ResourcesHolder<T>
		where T : UnityEngine.Object
	{
		public T asset;
	}
}
