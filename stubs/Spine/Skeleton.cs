// Stand-in of the Spine runtime's Skeleton: it keeps the skin it wears. Skins are blank placeholder art, so every
// skin name exists, and there are no slots or bones to pose.
namespace Spine
{
    public class Skeleton
    {
        internal string skinName;

        internal Skeleton(string skinName)
        {
            this.skinName = skinName;
        }

        public void SetSkin(string skinName)
        {
            this.skinName = skinName;
        }

        /// <summary>Puts the slots back to the setup pose: blank art has none to move.</summary>
        public void SetSlotsToSetupPose()
        {
        }
    }
}
