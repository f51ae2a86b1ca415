// Stand-in for TouchScript.Events.GestureStateChangeEventArgs (TouchScript ~5): the new state of a gesture.
using System;
using TouchScript.Gestures;

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public Gesture.GestureState State { get; private set; }

		public GestureStateChangeEventArgs(Gesture.GestureState state)
		{
			State = state;
		}
	}
}
