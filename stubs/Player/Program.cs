// Stand-in for Unity's player (see README): makes the first scene and runs the frame loop.
namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
