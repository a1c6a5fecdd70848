// Stand-in for Unity's engine (see README): SceneManager, only so that UnityEngine.SceneManagement exists for the files that import it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
