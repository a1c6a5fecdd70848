// Stand-in for the Spine runtime: Skeleton; without bones the setup pose is the only pose.
namespace Spine
{
    public class Skeleton
    {
        public void SetToSetupPose()
        {
        }
    }
}
