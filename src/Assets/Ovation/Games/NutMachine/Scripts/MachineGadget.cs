/*
 * Drives one machine slot's visuals by playing Spine skeleton animations and plist-driven acorn
 * paths through an AnimationPlayer. Init must run first, because it creates the player and
 * subscribes ApplyOffset to the grid's reposition event. RunAcorn marks the gadget busy and plays
 * a path chosen from the acorn's Position and Height. FinishAnimation, set as the player callback,
 * then returns the gadget to idle, lets UpdateAcornAttributes change the acorn, and passes it back
 * to the owning NutMachine. SetImage maps plist frame names onto the main or overlay skeleton.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NutMachine
{
    public class MachineGadget : MonoBehaviour
    {       
        public GadgetConfiguration.GadgetType gadgetType;
        public string skeletonName;

        [SerializeField] 
        protected SkeletonAnimation skeletonAnimation;
        [SerializeField]
        protected SkeletonAnimation overlaySkeletonAnimation;
        [SerializeField]
        protected UISprite highlightSprite;

        [SerializeField]
        protected Vector2 skeletonOffset;
        /// <summary>
        /// The stored Vector2 converts implicitly to a Vector3 with z set to 0.
        /// </summary>
        public Vector3 SkeletonOffset { get { return skeletonOffset; } }

        /// <summary>
        /// Maps plist image names, including "front_" prefixed ones, to Spine animation names.
        /// SpineAnimationLoops is keyed by those Spine names and gives each one's loop flag.
        /// SetImage does nothing while this map is null.
        /// </summary>
        protected Dictionary<string, string> PlistToSpineAnimationNames;
        protected Dictionary<string, bool> SpineAnimationLoops;

        protected string idleAnimationName;
        public string sfxAudioFile;


        public string testPlist;
        public string dropPlist;
        public string highPlist;
        public string lowPlist;
        public string resetPlist;

        public float inHeight;
        public float outHeight;

        public Acorn currentAcorn;

        /// <summary>
        /// IsPlaying stops RunAcorn and RunTest from starting over a run that is already going.
        /// IsPreviewPlaying is set only for the length of a RunTest.
        /// </summary>
        public bool IsPlaying;
        public bool IsPreviewPlaying;
        public bool IsUIViewAnimationPlaying;



        public NutMachine owner;
        public string callbackSelector;

        /// <summary>
        /// While true, every SetImage call is ignored.
        /// </summary>
        protected bool animationDelay = false;

        protected UIGrid machineGrid;
        protected AnimationPlayer player;

        //The current image we're running - stops the current gadget from calling Run Animation from the animator each update frame
        private string currentAnimationName;

        //This is to handle overlay animations
        private string currentOverlayAnimationName;

        public virtual void Start()
        {
            if (skeletonAnimation != null) {
                // Both skeletons play at 40% speed.
                skeletonAnimation.timeScale = 0.4f;
            }
            if (overlaySkeletonAnimation != null) {
                overlaySkeletonAnimation.timeScale = 0.4f;
            }
        }

        public void Init(UIGrid grid)
        {
            //9/5/13 - Adding this to clean up, make sure we don't reinitialize a MachineGadget
            this.OnDestroy();
            this.OnDisable();

            machineGrid = grid;
            machineGrid.onReposition += ApplyOffset;
            player = AnimationPlayer.New();
        }

        public virtual void Idle()
        {
            if (idleAnimationName == null) {
                return;
            }

            // Resetting to the setup pose clears leftover bone state before the idle animation
            // loops on track 0.
            skeletonAnimation.Initialize();
            skeletonAnimation.skeleton.SetToSetupPose();
            skeletonAnimation.state.SetAnimation(0, idleAnimationName, true);
        }

        /**
        * Return true to start processing animation
        * Return false to stop processing (animation is already playing)
        */
        public virtual bool RunAcorn(Acorn theAcorn, NutMachine machine)
        {
            if (IsPlaying) {
                // Returns without storing the acorn, so the acorn in flight is not replaced.
                return false;
            }

            IsPlaying = true;

            currentAcorn = theAcorn;
            owner = machine;
           
            // The callback is set again on every run because RunTest switches it to TestEnded.
            player.Callback = new AnimationPlayer.callback(FinishAnimation);
            player.Machine = this;
                
            // Position 0 takes the drop path. Otherwise Height above 20 takes the high path, so
            // Height 25 gives fail_high and Height 20 gives fail_low.
            if (currentAcorn.Position == 0) {
                player.LoadPlist("Minigames/NutMachine/Animations/acornpath_fail_drop.plist");
            } else {
                //If not drop, determine if low or high
                if (currentAcorn.Height > 20) {
                    player.LoadPlist("Minigames/NutMachine/Animations/acornpath_fail_high.plist");
                } else {
                    player.LoadPlist("Minigames/NutMachine/Animations/acornpath_fail_low.plist");
                }
            }
               
            // The sprite is placed under the gadget's parent and swapped in for the item named
            // root_acorn, so the plist path moves the real acorn.
            theAcorn.Sprite.transform.parent = transform.parent.transform;
            player.ReplaceAnimationItem("root_acorn", theAcorn.Sprite);
                
            player.Play();
            return true;
        }

        protected void FinishAnimation()
        {
            IsPlaying = false;
            StopAudio();

            if (skeletonAnimation != null) {
                this.Idle();
            }

            // With no acorn held, RunMachine is never called.
            if (currentAcorn == null) {
                return;
            }
            currentAnimationName = "";
            currentOverlayAnimationName = "";
                
            // The acorn's attributes are updated before it goes back to the machine, so RunMachine
            // sees the new values. currentAcorn is cleared only afterwards.
            this.UpdateAcornAttributes();

            owner.RunMachine(currentAcorn);
            currentAcorn = null;
        }

        /**
        * This changes current acorn attributes (Position, Height, Rotation, etc.)
        */
        public virtual void UpdateAcornAttributes()
        {
            // -100 is below RunAcorn's threshold of 20, so if this acorn later runs through a base
            // gadget at a nonzero Position, it takes the low path.
            currentAcorn.Height = -100;
        }

        public void RunTest()
        {
            // A test is skipped while any run or preview is active, or when testPlist is empty.
            if (IsPlaying || IsPreviewPlaying || testPlist == "") {
                return;
            }
            if (overlaySkeletonAnimation != null) {
                // The overlay stays hidden during the preview, and TestEnded turns it back on.
                overlaySkeletonAnimation.renderer.enabled = false;
            }
                
            IsPlaying = true;
            IsPreviewPlaying = true;
            player.Callback = new AnimationPlayer.callback(TestEnded);
            player.Machine = this;
            
             player.LoadPlist("Minigames/NutMachine/Animations/" + testPlist + ".plist");

            player.Play();
        }

        private void TestEnded()
        {
            if (skeletonAnimation != null) {
                this.Idle();
            }
            if (overlaySkeletonAnimation != null) {
                overlaySkeletonAnimation.renderer.enabled = true;
            }

            currentAnimationName = "";
            currentOverlayAnimationName = "";
            IsPlaying = false;
            IsPreviewPlaying = false;
            StopAudio();
        }

        public void OnDisable()
        {
            if (machineGrid != null) {
                // Without this, grid repositions would keep calling ApplyOffset on a disabled
                // gadget.
                machineGrid.onReposition -= ApplyOffset;
            }
        }

        public void OnDestroy()
        {
            // The player is null until Init has run.
            if (player != null) {
                GameObject.Destroy(player.gameObject);
            }
        }

        public virtual void SetImage(string imageName)
        {
            if (animationDelay) {
                return;
            }

            //Check if FRONT animation_imageName
            string[] splitName = imageName.Split('_');
            // Only the second '_' segment is used as the name. For example, "front_spin" plays
            // map["front_spin"] on the overlay, "gear_spin" plays map["spin"] on the main
            // skeleton, and a name with no '_' is ignored.
            if (splitName.Length > 1) {
                if (splitName[1] == "Front") {
                    splitName[0] = "front";
                }

                imageName = splitName[1];
                if (PlistToSpineAnimationNames != null) {
                    // A front-prefixed name that finds no overlay, or finds it already playing,
                    // fails both branches and is ignored.
                    if (currentOverlayAnimationName != imageName && overlaySkeletonAnimation != null && splitName[0].ToLower().Contains("front")) {
                        overlaySkeletonAnimation.Initialize();
                        overlaySkeletonAnimation.skeleton.SetToSetupPose();
                        overlaySkeletonAnimation.state.SetAnimation(0, PlistToSpineAnimationNames["front_" + imageName], SpineAnimationLoops[PlistToSpineAnimationNames["front_" + imageName]]);
                        currentOverlayAnimationName = imageName;
                    } else if (currentAnimationName != imageName && !splitName[0].ToLower().Contains("front")) {

                        skeletonAnimation.Initialize();
                        skeletonAnimation.skeleton.SetToSetupPose();
                        skeletonAnimation.state.SetAnimation(0, PlistToSpineAnimationNames[imageName], SpineAnimationLoops[PlistToSpineAnimationNames[imageName]]);
                        currentAnimationName = imageName;
                    }
                }
            }
        }

        public void ApplyOffset()
        {
            // Re-applied after each grid reposition so the layout does not override the offset. z
            // becomes 0.
            transform.localPosition = skeletonOffset;

            if (overlaySkeletonAnimation != null) {
                overlaySkeletonAnimation.transform.localPosition = skeletonOffset;
            }
        }

        public void StopAudio()
        {
            // Cancels any pending Invoke of RunAudio on this behaviour before stopping the sound
            // effect.
            CancelInvoke("RunAudio");
            AudioManager.StopSound(sfxAudioFile);
        }

        public void StopRun()
        {
            // Clearing the names makes the next SetImage restart an animation even if it has the
            // same name.
            this.currentAnimationName = "";
            this.currentOverlayAnimationName = "";
            if (IsPlaying) {
                StopAudio();
                player.Stop();
            }
        }

        public void Highlight()
        {
            // The highlight sprite is optional, so both highlight methods do nothing without it.
            if (highlightSprite != null) {
                highlightSprite.enabled = true;
            }
        }

        public void DeHighlight()
        {
            if (highlightSprite != null) {
                highlightSprite.enabled = false;
            }
        }
    }
}
