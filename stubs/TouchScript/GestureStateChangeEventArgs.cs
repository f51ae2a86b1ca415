// Stand-in for TouchScript.Events.GestureStateChangeEventArgs (TouchScript ~5): the new and the previous state of a gesture.
using System;
using TouchScript.Gestures;

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public Gesture.GestureState State { get; private set; }
		public Gesture.GestureState PreviousState { get; private set; }

		public GestureStateChangeEventArgs(Gesture.GestureState state, Gesture.GestureState previousState)
		{
			State = state;
			PreviousState = previousState;
		}
	}
}
