// Stand-in for the Curvy spline plug-in (FluffyUnderware.Curvy), which no registry serves: a
// spline is its child transforms in order, and a follower travels straight from point to point.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
    }

    /// <summary>
    /// While started and its spline's object is active, moves and turns its object through the
    /// spline's points at speed units a second; at the last point it is no longer started.
    /// </summary>
    public class FollowSpline : MonoBehaviour
    {
        public CurvySpline Spline;
        public bool isStarted;
        public float Speed = 2;
        int next;

        void Update()
        {
            if (!isStarted || !Spline.gameObject.activeInHierarchy)
                return;
            Vector3 target = Spline.transform.GetChild(next).position;
            Vector3 way = target - transform.position;
            if (way.magnitude > Speed * Time.deltaTime)
            {
                transform.rotation = Quaternion.LookRotation(way);
                transform.position += way.normalized * Speed * Time.deltaTime;
                return;
            }
            transform.position = target;
            next++;
            if (next >= Spline.transform.childCount)
                isStarted = false;
        }
    }
}
