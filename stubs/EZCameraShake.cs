// A small working replacement for EZCameraShake, the outside camera-shake package: a shaker on the
// camera moves and turns it from its rest pose by the sum of its shakes. Written from the callers in
// src/; not the package's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake {

	public class CameraShaker : MonoBehaviour {
		public static CameraShaker Instance;
		public static Vector3 presetInfluence = new Vector3(0.15f, 0.15f, 0.15f);
		public static Vector3 presetRotInfluence = new Vector3(1, 1, 1);

		readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
		Vector3 restPosition;
		Quaternion restRotation;

		void Awake() {
			Instance = this;
			restPosition = transform.position;
			restRotation = transform.rotation;
		}

		// Keeps a sustained shake, once however often it is called.
		public CameraShakeInstance Shake(CameraShakeInstance shake) {
			if(!shakes.Contains(shake)) {
				shakes.Add(shake);
			}
			return shake;
		}

		// A shake that fades in, then out, and is dropped.
		public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime) {
			CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness) { fadeOutAfter = fadeOutTime };
			shake.StartFadeOut(0f);
			shake.StartFadeIn(fadeInTime);
			shakes.Add(shake);
			return shake;
		}

		void Update() {
			Vector3 move = Vector3.zero, turn = Vector3.zero;
			foreach(CameraShakeInstance shake in shakes) {
				Vector3 noise = shake.Step();
				move += new Vector3(noise.x * presetInfluence.x, noise.y * presetInfluence.y, noise.z * presetInfluence.z);
				turn += new Vector3(noise.x * presetRotInfluence.x, noise.y * presetRotInfluence.y, noise.z * presetRotInfluence.z);
			}
			shakes.RemoveAll(shake => shake.fadeOutAfter < 0f && shake.NormalizedFadeTime <= 0f);
			transform.position = restPosition + move;
			transform.rotation = restRotation * Quaternion.Euler(turn.x, turn.y, turn.z);
		}
	}

	public class CameraShakeInstance {
		public float Magnitude;
		public float Roughness;
		internal float fadeOutAfter = float.NaN;
		float fade = 1f, target = 1f, fadeTime;
		float tick;
		readonly float seed = (float)new System.Random().NextDouble() * 100f;

		public CameraShakeInstance(float magnitude, float roughness) {
			Magnitude = magnitude;
			Roughness = roughness;
		}

		/// <summary>
		/// The fade now, 0 to 1.
		/// </summary>
		public float NormalizedFadeTime => fade;

		public void StartFadeIn(float time) => StartFade(1f, time);

		public void StartFadeOut(float time) => StartFade(0f, time);

		void StartFade(float to, float time) {
			target = to;
			fadeTime = time;
			if(time <= 0f) {
				fade = to;
			}
		}

		// One frame: the fade moves toward its target, and the noise moves on faster with roughness.
		internal Vector3 Step() {
			fade = fadeTime <= 0f ? target : fade + Math.Clamp(target - fade, -Time.deltaTime / fadeTime, Time.deltaTime / fadeTime);
			if(fadeOutAfter >= 0f && fade >= 1f) {
				StartFadeOut(fadeOutAfter);
				fadeOutAfter = -1f;
			}
			tick += Time.deltaTime * Roughness;
			float strength = Magnitude * fade;
			return new Vector3(MathF.Sin(seed + tick * 7.3f), MathF.Sin(seed * 2f + tick * 5.9f), MathF.Sin(seed * 3f + tick * 6.7f)) * strength;
		}
	}
}
