using UnityEngine;
using System;
using System.Collections.Generic;
using PlistCS;

namespace BennyBarn {
/// <summary>
/// This object will handle the playback of a particular animation.
/// This handles the creation and deletion of widgets and manages
/// audio played at specific frames.
/// </summary>
public class AnimationPlayer : MonoBehaviour {
	// List of list of dictionaries where each dictionary represents a frameAction.
	// Each inner list represents what actions need to be taken when on a particular
	// frame. This allows the player to quickly look up whether or not a frame action
	// should be played on the current frame.
	List<List<Dictionary<string, object>>> frameActions;
	
	// The current frame of the animation player.
	int currentFrame;
	
	// Frame rate of the animation.
	int frameRate;
	
	// Boolean value that indicates whether the animation is currently playing.
	bool playing;
	
	// Value used to store what frame we should go to for the next update cycle.
	bool gotoForNextFrame;
	int gotoFrameNumber;
	
	// Callback that can be called when the animation has finished.
	public delegate void callback();
	public callback Callback;
	
	// Mapping of object names to NGUI objects in the scene.  Used for replacing defualt
	// animation item with one passed into the scene.
	Dictionary<string, UIWidget> sceneObjects = new Dictionary<string, UIWidget>(); 
	
	// The amount of time elapsed since the last frame update happened.
	private float nextFrameTimer;
		
	// Values that can be set externally to adjust the position of any objects created at
	// play time that are positioned relative to the center of the screen.
	public float xPositionModifier;
	public float yPositionModifier;
	
	//Factory method for new AnimationPlayers
	public static AnimationPlayer New() {
		GameObject animationPlayerContainer = new GameObject();	
		animationPlayerContainer.name = "AnimationPlayer";				
		return animationPlayerContainer.AddComponent<AnimationPlayer>();
	}
	
	public void LoadPlist(string filePath) {
		// Set the name of the gameobject. This object will be destroyed at the end of the 
		// animation playback so adding the name of the animation makes it easier to debug.
		gameObject.name = "_Animation Player ( " + filePath +" )";
		
		// Get the meta information we need to drive the animation player.
		TextAsset resourceTextAsset = Resources.Load(filePath) as TextAsset;
		// Resources.Load gives null for a missing asset, and the as-cast gives null for a non-text
		// asset. Either way .text throws.
		Dictionary<string, object> animation = (Dictionary<string, object>)Plist.readPlistSource(resourceTextAsset.text);
		int totalFrames = (int)animation["totalFrames"];
		frameRate = (int)animation["frameRate"];
		
		// Setup array to hold frame actions. Actions will be stored based on their frame number.
		frameActions = new List<List<Dictionary<string, object>>>(totalFrames);
		for(int i=0; i<totalFrames; i++) {
			frameActions.Add(new List<Dictionary<string, object>>());
		}
		
		// Add the animation items to their respective frame lists.
		List<object> timeLineArray = (List<object>)animation["timeLineArray"];
		
		foreach (Dictionary<string, object> item in timeLineArray) {
			if ((string)item["type"] == "sound" || (string)item["type"] == "trigger") {
				int startFrame = (int)item["startFrame"];
				// startFrame must lie in 0 to totalFrames - 1. The key is stripped once it has
				// served as the index, so the list position now carries the frame.
				item.Remove("startFrame");
				frameActions[startFrame].Add(item);
			}
			else if ((string)item["type"] == "animation") {
				// Animation items are made up of multiple 'animationEvents'.  We need to
				// print a dictionary to the appropriate frameActions list for every event.
				List<object> events = (List<object>)item["animationEvents"];
				string animationID = (string)item["id"];
				foreach(Dictionary<string, object> eventPiece in events) {
					// Add throws if an event already has an id or type key. These edits change the
					// parsed plist dictionaries in place.
					eventPiece.Add("id", animationID);
					eventPiece.Add("type", "animation");
					int frame = (int)eventPiece["frame"];
					eventPiece.Remove("frame");
					frameActions[frame].Add(eventPiece);
				}
				
				// The animation also needs to be removed from the ui at 'removeFrame'.
				// This is how we do that.
				Dictionary<string, object> removeAnimation = new Dictionary<string, object>();
				removeAnimation.Add("id", animationID);
				removeAnimation.Add("type", "removeAnimation");
				int removeFrame = (int)item["removeFrame"];
				// A removeFrame at or past the end is dropped, so that widget stays in place after
				// playback ends.
				if (removeFrame < totalFrames) {
					frameActions[removeFrame].Add(removeAnimation);
				}
			}
		}
	}
	
	// Call this function to replace objects with elements made in code which we want to
	// transform in the animation.  For example, photos added in code.
	// Call it before you start the animation to see changes.
	public void ReplaceAnimationItem(string objectToReplace, UIWidget objectToUse) {
		// If we pass in null we'll create an empty object.  This will cause the ReplaceAnimationItem
		// to gracefully exit without doing anything.
		if (objectToUse == null) {		
			// The placeholder receives this animation's actions in place of the scene object of
			// that name, which is left untouched.
			objectToUse = NGUITools.AddChild<UIWidget>(gameObject);
			objectToUse.name = objectToReplace + " NULL";
		}
		
		if (sceneObjects.ContainsKey(objectToReplace)) {
			sceneObjects[objectToReplace] = objectToUse;	
		}
		else {
			sceneObjects.Add(objectToReplace, objectToUse);
		}
	}
	
	public UIWidget GetSceneItem(string itemID) {
		UIWidget widget = null;
		// Widgets registered by ReplaceAnimationItem win over the scene lookup. A widget found by
		// name is cached so later calls skip GameObject.Find. A miss is not cached and is searched
		// again on the next call.
		if (!sceneObjects.TryGetValue(itemID, out widget)) {
			GameObject go = GameObject.Find (itemID);
			if (go != null) {
				widget = go.GetComponent<UIWidget>();
				if (widget != null) {
					sceneObjects.Add(itemID, widget);
				}
			}
		}
		
		if (widget == null) {
			Debug.LogWarning ("AnimationPlayer (" + gameObject.name.Split(new char[] {'/'}, StringSplitOptions.RemoveEmptyEntries).Last() + ")'" + itemID +"' not found in scene.");
		}
		
		return widget;
	}
		
	#region Actions and Triggers
	
	public void DecodeFrameAction(Dictionary<string, object> frameAction) {
		if ((string)frameAction["type"] == "removeAnimation") {
			if (currentFrame == frameActions.Count - 1) {
				// Don't remove anything if we're on the last frame.
				return;
			}
			if (GetSceneItem((string)frameAction["id"]) != null) {
				Destroy (GetSceneItem((string)frameAction["id"]).gameObject);
			}
		}
		else if ((string)frameAction["type"] == "animation") {
			// The object we want to manipulate in this frame.
			UIWidget currentItem = GetSceneItem((string)frameAction["id"]);
			
			if (currentItem == null) {
				return;
			}
			
			// Update this objects sprite if it has been specified for this frame.
			if (frameAction.ContainsKey("setImage")) {
				string imageName = (string)frameAction["setImage"];
				// This is an exact type match, so a subclass of UISprite keeps its image.
				if (currentItem.GetType().Equals(typeof(UISprite))) {
					UISprite sprite = (UISprite)currentItem;
					sprite.spriteName  = imageName;
					sprite.MakePixelPerfect();
				}
			}			
			
			// If alpha changes are in this frame action we may as well go ahead and perform
			// that operation now.
			if (frameAction.ContainsKey("setAlpha")) {
				// setAlpha may arrive as a double or an int. Any other type leaves alpha
				// unchanged.
				if (frameAction["setAlpha"].GetType().Equals(typeof(System.Double))) {
					currentItem.alpha = (float)((double)frameAction["setAlpha"]);
				}
				else if (frameAction["setAlpha"].GetType().Equals(typeof(System.Int32))) {
					currentItem.alpha = (int)frameAction["setAlpha"];
				}
			}
			
			// If transform info is part of this framce action we need to update the positioning
			// and rotation of the object.
			if (frameAction.ContainsKey("setTransform")) {
				// Objects where X and Y position where taken from the original .plist positions
				// relative to the center of the screen need to be adjusted.  Use the settable values
				// xPositionModifier and yPositonModifier to handle this.
				List<object> matrix = (List<object>)frameAction["setTransform"];
				double x = (double)matrix[4] + this.xPositionModifier;
				double y = (double)matrix[5] + this.yPositionModifier;
				// Entries 4 and 5 hold the translation. y is negated, so a larger plist y places
				// the widget lower.
				currentItem.cachedTransform.localPosition = new Vector3((float)x, (float)-(y));
				
				double rotate_ma = (double)matrix[0];
	            double rotate_mb = (double)matrix[1];
	            double rotate_mc = (double)matrix[2];
	            double rotate_md = (double)matrix[3];
				
				// We never need rotation around x and y axis in this project, so only the
				// z component of the rotation is set.
	            double angle = Math.Atan2(rotate_mc, rotate_md) / 2;
	            currentItem.cachedTransform.rotation = new Quaternion(0, 0, (float)Math.Sin(angle), (float)Math.Cos(angle));
			}
		}
		else if ((string)frameAction["type"] == "sound") {
			// The .caf suffix is stripped from the sound name before playback.
			AudioManager.Play(((string)frameAction["soundName"]).Replace(".caf", string.Empty), SoundType.VO, 1.0f, null, false);
		}
		else if ((string)frameAction["type"] == "trigger") {
			DecodeTrigger(frameAction);
		}
	}
	
	public void DecodeTrigger(Dictionary<string, object> trigger) {
		string message = (string)trigger["message"];
		
		if (message == "goto") {
			List<object> options = (List<object>)trigger["frames"];
			// Stored until the next frame tick. The frames entries must be Int32 or the cast
			// throws.
			gotoFrameNumber = (int)options.Random();
			gotoForNextFrame = true;
		}
		else {
			string[] messageParts = message.Split(new char[] {'_'}, StringSplitOptions.RemoveEmptyEntries);
			if (messageParts[0] == "wait") {
				playing = false;
				// Pause toggles and playing was just set false, so this resumes playback after 1
				// second. Play and Stop cancel it.
				Invoke ("Pause", 1.0f);
			}
			else {
				Debug.LogWarning (String.Format("Unhandled trigger message: {0}", message));
			}
		}

	}
	
	public void Play() {
		CancelInvoke("Pause");
		// Starting at -1 lets the first tick advance to frame 0, so frame 0 actions run one frame
		// interval after Play. Cancelling a pending Pause stops an earlier wait trigger from
		// turning playback back off.
		currentFrame = -1;
		nextFrameTimer = 0;
		playing = true;
	}
	
	public void Stop() {
		CancelInvoke("Pause");
		this.playing = false;
		nextFrameTimer = 0;
		currentFrame = -1;
		// Callback runs both when playback passes the last frame and on an explicit Stop.
		if (Callback != null) {
			Callback ();
		}
	}
	
	public void Pause() {
		playing = !playing;
	}
	
	// Update
	public void Update() {
		if (playing) {
			// Add time that has elapsed
			nextFrameTimer += Time.deltaTime;
			
			// If the time elapsed is greater than the next frame is ready to go
			if (nextFrameTimer >= (1.0f / frameRate)) {
				// Reset timer.
				nextFrameTimer = 0;
				
				// Go to the next frame.
				currentFrame++;

				// Check if we need to go to another frame for the next update.
				if (gotoForNextFrame) {
					// A goto replaces the increment, so the chosen frame's actions run on this
					// tick.
					currentFrame = gotoFrameNumber;
					gotoForNextFrame = false;
				}

				// If we've passed the last frame, then we should stop playback.
				if (currentFrame >= frameActions.Count) {
					Stop ();

				}
				else {
					// Play all the frame actions for the current frame.
					foreach (Dictionary<string, object> frameAction in frameActions[currentFrame]) {
						DecodeFrameAction(frameAction);
					}
				}
			}
		}
	}
	#endregion
}
} // namespace BennyBarn
