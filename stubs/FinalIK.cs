// Stand-in for Final IK's LookAtIK: it holds its target and head bone; nothing solves.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class LookAtIK : MonoBehaviour
    {
        public IKSolverLookAt solver = new IKSolverLookAt();

        public override string ToString()
        {
            return "LookAtIK enabled=" + enabled + " target=" + solver.target?.name + " head=" + solver.head.transform?.name;
        }
    }

    public class IKSolverLookAt
    {
        public Transform target;
        public LookAtBone head = new LookAtBone();

        public class LookAtBone
        {
            public Transform transform;
        }
    }
}
