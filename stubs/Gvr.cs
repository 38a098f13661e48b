// Stand-in for the VR SDK parts that GvrDevice uses (the device base, the pose, the viewer
// profile) and the concrete device that runs it; the device itself is the native stand-in
// stubs/gvrunity.c. Everything here is computed from its inputs.
using System;
using UnityEngine;

namespace Gvr.Internal {
	/// <summary>The device on this machine: GvrDevice over the native plugin.</summary>
	public class GvrNativeDevice : GvrDevice { }

	public abstract class BaseAndroidDevice {
		public GvrProfile Profile = new GvrProfile();
		public Pose3D headPose = new Pose3D(), leftEyePose = new Pose3D(), rightEyePose = new Pose3D();
		public Matrix4x4 leftEyeDistortedProjection, rightEyeDistortedProjection;
		public Matrix4x4 leftEyeUndistortedProjection, rightEyeUndistortedProjection;
		public Rect leftEyeDistortedViewport, rightEyeDistortedViewport;
		public Rect leftEyeUndistortedViewport, rightEyeUndistortedViewport;
		public int leftEyeOrientation, rightEyeOrientation;
		public Vector2 recommendedTextureSize;
		public bool triggered, tilted, backButtonPressed, profileChanged;

		public abstract void Init();
		public abstract void SetDistortionCorrectionEnabled(bool enabled);
		public abstract void SetNeckModelScale(float scale);
		public abstract void SetAutoDriftCorrectionEnabled(bool enabled);
		public abstract void SetElectronicDisplayStabilizationEnabled(bool enabled);
		public abstract bool SetDefaultDeviceProfile(Uri uri);
		public abstract void UpdateState();
		public abstract void UpdateScreenData();
		public abstract void Recenter();
		public abstract void PostRender(RenderTexture stereoScreen);
		public abstract void OnPause(bool pause);
		public virtual void OnApplicationQuit() { }

		/// <summary>Projections from the profile alone: through the lenses (maxFOV) and without them.</summary>
		protected void ComputeEyesFromProfile() {
			GvrProfile.MaxFOV fov = Profile.viewer.maxFOV;
			float outer = Tan(fov.outer), inner = Tan(fov.inner), lower = Tan(fov.lower), upper = Tan(fov.upper);
			leftEyeDistortedProjection = Frustum(-outer, inner, -lower, upper);
			rightEyeDistortedProjection = Frustum(-inner, outer, -lower, upper);
			float[] t = new float[4];
			Profile.GetLeftEyeNoLensTanAngles(t);
			leftEyeUndistortedProjection = Frustum(t[0], t[1], t[2], t[3]);
			rightEyeUndistortedProjection = Frustum(-t[1], -t[0], t[2], t[3]);
		}

		internal static float Tan(float degrees) { return MathF.Tan(degrees * Mathf.Deg2Rad); }

		static Matrix4x4 Frustum(float left, float right, float bottom, float top) {
			const float near = 0.1f, far = 1000f;
			Matrix4x4 m = new Matrix4x4();
			m[0, 0] = 2 / (right - left);
			m[0, 2] = (right + left) / (right - left);
			m[1, 1] = 2 / (top - bottom);
			m[1, 2] = (top + bottom) / (top - bottom);
			m[2, 2] = -(far + near) / (far - near);
			m[2, 3] = -2 * far * near / (far - near);
			m[3, 2] = -1;
			return m;
		}
	}

	public class Pose3D {
		public Matrix4x4 Matrix;

		/// <summary>A right-handed matrix into the engine's left-handed one: z is flipped on both sides.</summary>
		public void SetRightHanded(Matrix4x4 matrix) {
			for (int row = 0; row < 4; row++)
				for (int col = 0; col < 4; col++)
					Matrix[row, col] = matrix[row, col] * (row == 2 ? -1 : 1) * (col == 2 ? -1 : 1);
		}
	}

	public class GvrProfile {
		public struct Screen { public float width, height, border; }
		public struct MaxFOV { public float outer, upper, inner, lower; }
		public struct Lenses { public float separation, offset, screenDistance; public int alignment; }
		public struct Viewer { public MaxFOV maxFOV; public Lenses lenses; public Distortion distortion, inverse; }

		/// <summary>r' = r (1 + k1 r^2 + k2 r^4), with Coef = {k1, k2}.</summary>
		public struct Distortion {
			public float[] Coef;
			public float Distort(float r) {
				float r2 = r * r;
				return r * (1 + Coef[0] * r2 + Coef[1] * r2 * r2);
			}
		}

		public Screen screen;
		public Viewer viewer;

		/// <summary>Left eye's tan angles (left, right, bottom, top) of the screen seen from the lens
		/// centre, each within the viewer's maxFOV.</summary>
		public void GetLeftEyeNoLensTanAngles(float[] result) {
			float d = viewer.lenses.screenDistance;
			float fromLeft = screen.width / 2 - viewer.lenses.separation / 2;
			float fromBottom = viewer.lenses.offset - screen.border;
			result[0] = -MathF.Min(fromLeft / d, BaseAndroidDevice.Tan(viewer.maxFOV.outer));
			result[1] = MathF.Min(viewer.lenses.separation / 2 / d, BaseAndroidDevice.Tan(viewer.maxFOV.inner));
			result[2] = -MathF.Min(fromBottom / d, BaseAndroidDevice.Tan(viewer.maxFOV.lower));
			result[3] = MathF.Min((screen.height - fromBottom) / d, BaseAndroidDevice.Tan(viewer.maxFOV.upper));
		}

		public static float GetMaxRadius(float[] tanAngles) {
			float x = MathF.Max(MathF.Abs(tanAngles[0]), MathF.Abs(tanAngles[1]));
			float y = MathF.Max(MathF.Abs(tanAngles[2]), MathF.Abs(tanAngles[3]));
			return MathF.Sqrt(x * x + y * y);
		}

		/// <summary>Least-squares fit of {c1, c2} so that r = r' (1 + c1 r'^2 + c2 r'^4) up to maxRadius.</summary>
		public static Distortion ApproximateInverse(Distortion distortion, float maxRadius) {
			double a11 = 0, a12 = 0, a22 = 0, b1 = 0, b2 = 0;
			for (int i = 1; i <= 100; i++) {
				float r = maxRadius * i / 100, rd = distortion.Distort(r);
				double u = Math.Pow(rd, 3), v = Math.Pow(rd, 5), e = r - rd;
				a11 += u * u; a12 += u * v; a22 += v * v; b1 += u * e; b2 += v * e;
			}
			double det = a11 * a22 - a12 * a12;
			return new Distortion { Coef = new float[] { (float)((b1 * a22 - b2 * a12) / det), (float)((a11 * b2 - a12 * b1) / det) } };
		}
	}
}
