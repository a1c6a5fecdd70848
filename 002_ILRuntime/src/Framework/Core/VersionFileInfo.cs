/*
 * Holds one file name, exposed to interpreted scripts by a field binding.
 */
namespace Framework.Core
{
	public class VersionFileInfo
	{
		public string fileName;
	}
}
