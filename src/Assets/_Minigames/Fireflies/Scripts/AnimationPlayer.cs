/*
 * Plays frame-based timeline animations, read from plist text resources, onto NGUI widgets.
 * LoadPlist parses a file, sorts its sound, trigger, keyframe and removal actions into per-frame
 * buckets, and resets the id-to-widget map; ReplaceAnimationItem then binds timeline ids to real
 * widgets. Play lets FixedUpdate advance one frame every 1/frameRate seconds and run that frame's
 * actions through DecodeFrameAction, while triggers can jump to another frame or hold playback for
 * a second. Past the last frame, Stop resets the state and invokes Callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FireFlies
{
	public class AnimationPlayer : MonoBehaviour
	{
		// member vars
		public delegate void callback();
		
		/// <summary>
		/// One list of action dictionaries per frame index, filled by LoadPlist.
		/// </summary>
		private List< List< Dictionary<string, object> > > frameActions;
		/// <summary>
		/// Timeline ids mapped to widgets, filled by ReplaceAnimationItem or on demand by
		/// GetSceneItem's scene search.
		/// </summary>
		private Dictionary< string, UIWidget > sceneObjects;
		
		/// <summary>
		/// Starts at -1 because FixedUpdate increments it before use, so the first tick plays frame
		/// 0.
		/// </summary>
		private int currentFrame;
		private int frameRate;
		private bool playing;
		
		/// <summary>
		/// Set by a goto trigger: the next tick jumps to gotoFrameNumber instead of the following
		/// frame.
		/// </summary>
		private bool gotoForNextFrame;
		private int gotoFrameNumber;
		
		public callback Callback;
		
		private float nextFrameTimer;
		
		// fix flash content
		public float xPositionModifier;
		/// <summary>
		/// Both offsets are added to the translation of every setTransform keyframe.
		/// </summary>
		public float yPositionModifier;
	
		/// <summary>
		/// Parsed data per resource path, shared by all players. LoadPlist writes id and type into
		/// the keyframe dictionaries, and later loads of the same path reuse those same objects.
		/// </summary>
		private static Dictionary< string, object > LoadedAnimationData = new Dictionary< string, object >();
	
		// class methods
		
		public static AnimationPlayer New()
		{
			GameObject go = new GameObject( "AnimationPlayer" );
		
			return go.AddComponent( typeof( AnimationPlayer ) ) as AnimationPlayer;
		}
		
		public void LoadPlist( string filePath )
		{
			name = "_Animation Player ( " + filePath + " )";
			
			Dictionary<string, object> plistData = null;
			
			if ( AnimationPlayer.LoadedAnimationData.ContainsKey( filePath ) )
			{
				plistData = AnimationPlayer.LoadedAnimationData[ filePath ] as Dictionary<string, object>;
			} 
			else 
			{
				TextAsset plistFile =  Resources.Load( filePath ) as TextAsset;
			
				plistData = PlistCS.Plist.readPlistSource( plistFile.text ) as Dictionary<string, object>;
				AnimationPlayer.LoadedAnimationData.Add( filePath, plistData );
				// Only the text asset is released; the parsed data stays cached.
				Resources.UnloadAsset( plistFile );
			}
			
			int totalFrames = (int)plistData[ "totalFrames" ];
			frameRate = (int)plistData[ "frameRate" ];
			
			
			// The list is filled with empty buckets so that every frame from 0 to totalFrames-1
			// can be indexed.
			frameActions = new List< List< Dictionary<string, object> > >( totalFrames );
			sceneObjects = new Dictionary<string, UIWidget>();
			
			for ( int index = 0; index < totalFrames; index ++ )
			{
				frameActions.Add( new List<Dictionary<string, object>>() );
			}
			
			List<object> timeLineArray = (List<object>)plistData[ "timeLineArray" ];
			
			foreach ( Dictionary<string, object> actionData in timeLineArray )
			{
				// Sound and trigger actions fire once, at their startFrame.
				if ( ( string )actionData[ "type" ] == "sound" || ( string)actionData[ "type" ] == "trigger" )
				{
					int frame = (int)actionData[ "startFrame" ];
					frameActions[ frame ].Add( actionData );
					continue;
				}
				
				if ( ( string )actionData[ "type" ] == "animation" )
				{
					List< object > animationEvents = ( List<object> )actionData[ "animationEvents" ];
					string animationName = ( string )actionData[ "id" ];
					
					foreach ( Dictionary<string, object> animationData in animationEvents )
					{
						// Each keyframe is tagged with its parent's id and type, so
						// DecodeFrameAction can handle it alone.
						animationData[ "id" ] = animationName;
						animationData[ "type" ] = "animation";
						
						int frame = (int)animationData[ "frame" ];
						
						frameActions[ frame ].Add( animationData );
						
					}
					
					Dictionary<string, object> delayRemoval = new Dictionary<string, object>();
					delayRemoval[ "id" ] = animationName;
					delayRemoval[ "type" ] = "removeAnimation";
					
					int removeFrame = (int)actionData[ "removeFrame" ];
					
					// A removal frame at or past totalFrames is dropped, so the timeline never
					// removes that object.
					if ( removeFrame < totalFrames )
					{
						frameActions[ removeFrame ].Add( delayRemoval );
					}
				}
			}
		}
		
		public void ReplaceAnimationItem( string objectToReplace, UIWidget objectToUse )
		{
			if ( objectToUse == null )
			{
				// With no widget supplied, an empty child widget named after the id is created
				// under this player.
				objectToUse = NGUITools.AddChild< UIWidget >( gameObject );
				objectToUse.name = objectToReplace;
			}
			
			if ( sceneObjects.ContainsKey( objectToReplace ) )
			{
				sceneObjects[ objectToReplace ] = objectToUse;
			} 
			else 
			{
				sceneObjects.Add( objectToReplace, objectToUse );
			}
		}
		
		public UIWidget GetSceneItem( string itemID )
		{	
			UIWidget item = null;
			if ( !sceneObjects.TryGetValue( itemID, out item ) )
			{
				GameObject go = GameObject.Find( itemID );
				if ( go != null )
				{
					item = go.GetComponent< UIWidget >();
					if ( item != null )
					{
						sceneObjects.Add( itemID, item );
					}
				}
			}
			
			if ( item == null )
			{
				Debug.LogWarning( "AnimationPlayer: '" + itemID + "' not found in scene." );
			}
			
			return item;
		}
		
		public void DecodeFrameAction( Dictionary<string, object> frameAction )
		{
			
			if ( ( string)frameAction[ "type" ] == "removeAnimation" )
			{
				// Removals on the last frame are skipped, so objects stay visible when the
				// animation ends.
				if ( currentFrame == ( frameActions.Count - 1 ) )
				{
					return;
				}
				
				if ( GetSceneItem( ( string )frameAction[ "id" ] ) != null )
				{
					Destroy( GetSceneItem( ( string )frameAction[ "id" ] ).gameObject );
				}
				
				// The map entry is dropped as well, so a later lookup searches the scene again.
				sceneObjects.Remove( ( string )frameAction[ "id" ] );
				
				return;
			}
			
			if ( ( string )frameAction[ "type" ] == "animation" )
			{
				UIWidget sceneItem = GetSceneItem( ( string )frameAction[ "id" ] );
				
				if ( sceneItem == null )
				{
					return;
				}
				
				if ( frameAction.ContainsKey( "setImage" ) )
				{
					string spriteName = ( string )frameAction[ "setImage" ];	
					
					// An exact type check: a subclass of UISprite does not get setImage.
					if ( sceneItem.GetType() == typeof( UISprite ) )
					{
						UISprite mySprite = ( UISprite )sceneItem;
						
						mySprite.spriteName = spriteName;
						
						mySprite.MakePixelPerfect();
					}
				}
				
				if ( frameAction.ContainsKey( "setAlpha" ) )
				{
					// The parsed alpha may be a double or an int; any other type is ignored.
					if ( frameAction[ "setAlpha" ].GetType() == typeof( double ) )
					{
						
						sceneItem.alpha = (float)(double)frameAction[ "setAlpha" ];
						
					} 
					else if ( frameAction[ "setAlpha" ].GetType() == typeof( int ) )
					{
						
						sceneItem.alpha = (float)(int)frameAction[ "setAlpha" ];
						
					} 
				
				}
				
				if ( frameAction.ContainsKey( "setTransform" ) )
				{
					// Six numbers: the a, b, c and d terms of a 2D matrix, then the x and y
					// translation. The y translation is negated when applied.
					List<object> transform = (List<object>)frameAction[ "setTransform" ];
					
					
					float positionX = (float)(double)transform[ 4 ] + xPositionModifier;
					float positionY = (float)(double)transform[ 5 ] + yPositionModifier;
					
					sceneItem.cachedTransform.localPosition = new Vector3( positionX, -positionY );
					
					float a = (float)(double)transform[ 0 ];
					float b = (float)(double)transform[ 1 ];
					float c = (float)(double)transform[ 2 ];
					float d = (float)(double)transform[ 3 ];
					
					// The rotation θ is atan2(c, d), and the quaternion (0, 0, sin(θ/2), cos(θ/2))
					// rotates by θ about z. For example, c=1 and d=0 give a 90° turn. The matrix's
					// scale and skew are not applied.
					float angle = (float)System.Math.Atan2( c, d ) / 2f;
					sceneItem.cachedTransform.rotation = new Quaternion( 0, 0, Mathf.Sin( angle ), Mathf.Cos( angle ) );
					
				}
			}
			
			if ( ( string )frameAction[ "type" ] == "sound" )
			{
				// The sound name is played as VO with ".caf" stripped.
				AudioManager.Play( ( ( string )frameAction[ "soundName" ] ).Replace( ".caf", string.Empty ), SoundType.VO, 1f, null, false );
				
				return;
			}
			
			if ( ( string)frameAction[ "type" ] == "trigger" )
			{
				this.DecodeTrigger( frameAction );
				return;
			}
		}
		
		public void DecodeTrigger( Dictionary<string, object> trigger )
		{
			string triggerEvent = ( string )trigger[ "message" ];
			
			if ( triggerEvent == "goto" )
			{
				List<object> frames = ( List<object> )trigger[ "frames" ];
				// One entry of the frames list is chosen through the Random extension and applied
				// on the next tick.
				gotoFrameNumber = (int)frames.Random<System.Object>();
				gotoForNextFrame = true;
				return;
			}
			
			string[] split = triggerEvent.Split( new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries );
			
			// A message whose first underscore-separated part is "wait" stops playback; Pause,
			// invoked one second later, toggles it back on.
			if ( split[ 0 ] == "wait" )
			{
				playing = false;
				Invoke( "Pause", 1 );
				return;
			}
			
			Debug.LogWarning( string.Format( "Unhandled trigger message: {0}", triggerEvent ) );
		}
		
		public void Play()
		{
			// Cancels any pending Pause from a wait trigger; otherwise its toggle would switch a
			// fresh playback off.
			CancelInvoke( "Pause" );
			currentFrame = -1;
			nextFrameTimer = 0f;
			playing = true;
		}
		
		public void Stop()
		{
			CancelInvoke( "Pause" );
			playing = false;
			nextFrameTimer = 0f;
			currentFrame = -1;
			
			if ( Callback != null )
			{
				Callback();
			}
		}
		
		public void Pause()
		{
			playing = !playing;
		}
		
		public void FixedUpdate()
		{
			
			if ( !playing )
			{
				return;
			}
			
			// Inside FixedUpdate, Time.deltaTime is the fixed step. The timer resets to 0 rather
			// than carrying the remainder, so at frameRate 24 with a 0.02 s step, a frame advances
			// every third tick (0.06 s).
			nextFrameTimer += Time.deltaTime;
			
			if ( nextFrameTimer >= ( 1f / frameRate ) )
			{
				nextFrameTimer = 0f;
				
				currentFrame ++;
				
				if ( gotoForNextFrame )
				{
					currentFrame = gotoFrameNumber;
					gotoForNextFrame = false;
				}
				
				// A goto past the end also stops playback here.
				if ( currentFrame >= frameActions.Count )
				{
					Stop();
					return;
				}
				
				foreach ( Dictionary<string, object> frameAction in frameActions[ currentFrame ] )
				{
					DecodeFrameAction( frameAction );
				}
			}
			
		}
	}
}
