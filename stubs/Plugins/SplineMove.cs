// Stand-in for the Simple Waypoint System's splineMove: moves its object along its waypoints at its
// speed in the engine stand-in's frame loop, backwards when reverse is set, and invokes the event
// registered for each waypoint when it reaches it (in Unity the scene registers them; here the host).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
	public class splineMove : MonoBehaviour
	{
		public Vector3[] waypoints = new Vector3[0];
		public List<UnityEvent> events = new List<UnityEvent>();
		public float speed = 1f;
		public bool reverse;

		int next = -1;
		bool paused;
		float resumeAt = -1;

		static splineMove()
		{
			Host.Updating += () =>
			{
				foreach (var mover in Object.FindAll<splineMove>())
				{
					mover.Move();
				}
			};
		}

		int Index(int step)
		{
			return reverse ? waypoints.Length - 1 - step : step;
		}

		public void StartMove()
		{
			next = 0;
			paused = false;
			transform.position = waypoints[Index(0)];
		}

		public void Pause(float seconds = 0)
		{
			paused = true;
			resumeAt = seconds > 0 ? Time.time + seconds : -1;
		}

		public void Resume()
		{
			paused = false;
		}

		public void ChangeSpeed(float value)
		{
			speed = value;
		}

		// Moves on even while its object is hidden, as the plug-in's tween does.
		void Move()
		{
			if (paused && resumeAt >= 0 && Time.time >= resumeAt)
			{
				paused = false;
			}
			if (next < 0 || next >= waypoints.Length || paused)
			{
				return;
			}
			var target = waypoints[Index(next)];
			var diff = target - transform.position;
			float distance = System.MathF.Sqrt(diff.x * diff.x + diff.y * diff.y + diff.z * diff.z);
			float step = speed * Time.deltaTime;
			if (step < distance)
			{
				float k = step / distance;
				transform.position = new Vector3(transform.position.x + diff.x * k, transform.position.y + diff.y * k, transform.position.z + diff.z * k);
				return;
			}
			transform.position = target;
			int reached = Index(next++);
			if (reached < events.Count && events[reached] != null)
			{
				events[reached].Invoke();
			}
		}
	}
}
