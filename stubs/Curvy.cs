// Stand-in for the Curvy spline package (FluffyUnderware.Curvy): a spline is its child control
// points; a spline controller, on Play, moves along them over Duration seconds of game time and
// then raises OnEndReached.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace FluffyUnderware.Curvy
{
    public class CurvySplineMoveEventArgs { }

    public class CurvySpline : MonoBehaviour
    {
        public bool IsInitialized { get { return true; } }

        public List<CurvySplineSegment> ControlPoints
        {
            get
            {
                var points = new List<CurvySplineSegment>();
                for (int i = 0; i < transform.childCount; i++) points.Add(transform.GetChild(i).GetComponent<CurvySplineSegment>());
                return points;
            }
        }
    }

    public class CurvySplineSegment : MonoBehaviour
    {
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }
}

namespace FluffyUnderware.Curvy.Controllers
{
    public class SplineController : MonoBehaviour
    {
        public class CurvySplineMoveEvent : UnityEvent<CurvySplineMoveEventArgs> { }

        public CurvySpline Spline;
        const float Duration = 0.5f;
        public CurvySplineMoveEvent OnEndReached = new CurvySplineMoveEvent();
        bool playing;

        public bool IsInitialized { get { return true; } }

        /// <summary>Relative position on the spline, 0 at its start and 1 at its end.</summary>
        public float Position { get; set; }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        void Update()
        {
            if (!playing) return;
            Position += Time.deltaTime / Duration;
            var points = Spline.ControlPoints;
            float along = System.Math.Min(Position, 1) * (points.Count - 1);
            int i = System.Math.Min((int)along, points.Count - 2);
            transform.position = points[i].position + (points[i + 1].position - points[i].position) * (along - i);
            if (Position < 1) return;
            playing = false;
            OnEndReached.Invoke(new CurvySplineMoveEventArgs());
        }
    }
}
