// Stand-in for Spine.Skeleton, Spine.SkeletonData, Spine.Animation, Spine.Skin and Spine.Event (spine-csharp 2.x):
// a blank placeholder skeleton; every animation name is found and lasts a fixed placeholder length.
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		// length of every placeholder animation, in seconds of animation time
		public const float PlaceholderDuration = 1f;

		readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

		public string Name;

		public SkeletonData(string name)
		{
			Name = name;
		}

		public Animation FindAnimation(string animationName)
		{
			string key = animationName ?? "";
			Animation animation;
			if (!animations.TryGetValue(key, out animation)) {
				animation = new Animation(key, PlaceholderDuration);
				animations[key] = animation;
			}
			return animation;
		}
	}

	public class Animation
	{
		public string Name { get; private set; }
		public float Duration { get; set; }

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class Skin
	{
		public string Name { get; private set; }
		public Skin(string name) { Name = name; }
	}

	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		public Skin Skin { get; private set; }
		public float R = 1f, G = 1f, B = 1f, A = 1f;

		public Skeleton(SkeletonData data)
		{
			Data = data;
		}

		public void SetSkin(string skinName)
		{
			Skin = string.IsNullOrEmpty(skinName) ? null : new Skin(skinName);
		}

		public void SetToSetupPose() { }
	}
}
