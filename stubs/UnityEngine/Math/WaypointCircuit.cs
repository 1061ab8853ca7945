// Stand-in for the standard assets' WaypointCircuit: a closed loop of straight segments through the waypoints.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class WaypointCircuit : MonoBehaviour
    {
        public struct RoutePoint
        {
            public Vector3 position;
            public Vector3 direction;

            public RoutePoint(Vector3 position, Vector3 direction) { this.position = position; this.direction = direction; }
        }

        public Transform[] Waypoints = new Transform[0];

        public float Length
        {
            get
            {
                float total = 0f;
                for (int i = 0; i < Waypoints.Length; i++)
                    total += Vector3.Distance(Waypoints[i].position, Waypoints[(i + 1) % Waypoints.Length].position);
                return total;
            }
        }

        // The distance wraps around the loop; direction is that of the segment the point lies on.
        public RoutePoint GetRoutePoint(float dist)
        {
            int n = Waypoints.Length;
            if (n == 0) return new RoutePoint();
            float length = Length;
            dist = length > 0f ? Mathf.Repeat(dist, length) : 0f;
            for (int i = 0; ; i++)
            {
                Vector3 a = Waypoints[i].position, b = Waypoints[(i + 1) % n].position;
                float seg = Vector3.Distance(a, b);
                if (dist <= seg || i == n - 1)
                    return new RoutePoint(seg > 0f ? Vector3.Lerp(a, b, dist / seg) : a, (b - a).normalized);
                dist -= seg;
            }
        }
    }
}
