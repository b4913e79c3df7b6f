// Stand-in of spine-unity's SkeletonUtility (the registry of constraints on a skeleton's bone objects) and of
// SkeletonUtilityBone (a bone's object, which a SkeletonUtilityConstraint requires). A registered constraint is
// updated once a frame while the SkeletonUtility runs.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtility : MonoBehaviour
    {
        private readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

        public void RegisterConstraint(SkeletonUtilityConstraint constraint)
        {
            if (!constraints.Contains(constraint))
            {
                constraints.Add(constraint);
            }
        }

        public void UnregisterConstraint(SkeletonUtilityConstraint constraint)
        {
            constraints.Remove(constraint);
        }

        private void Update()
        {
            foreach (SkeletonUtilityConstraint constraint in constraints.ToArray())
            {
                constraint.DoUpdate();
            }
        }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
    }
}
