/*
 * Connects the BaseAndroidDevice interface to the native gvrunity plugin through P/Invoke. Init
 * passes the Unity version, then starts the native side. Each UpdateState polls the event flags
 * first, so a profile change refreshes screen data before the head pose is read. The profile comes
 * from a 13-float buffer, and unless native projections are disabled for debugging, the eye data
 * comes from a 108-float buffer; the native side fills both arrays, which are owned here.
 * PostRender hands over the stereo texture, then fires the render event.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using UnityEngine;

namespace Gvr.Internal {
  public abstract class GvrDevice : BaseAndroidDevice {
    /// <summary>
    /// Event id passed to GL.IssuePluginEvent in PostRender.
    /// </summary>
    private const int kRenderEvent = 0x47554342;

    // Event bits (must match gvr_events.h).
    private const int kTriggered = 1 << 0;
    /// <summary>
    /// Each flag is its own bit, so one GetEventFlags result can carry several; a value of 5 means
    /// triggered and profile changed.
    /// </summary>
    private const int kTilted = 1 << 1;
    private const int kProfileChanged = 1 << 2;
    private const int kVRBackButtonPressed = 1 << 3;

    // Debugging flags.
    protected bool debugDisableNativeProjections = false;
    protected bool debugDisableNativeUILayer = false;

    #region GvrApi native methods
    /// <summary>
    /// Every native method below binds to this library name.
    /// </summary>
    private const string dllName = "gvrunity";

    [DllImport(dllName)]
    private static extern void Start();

    [DllImport(dllName)]
    private static extern void SetTextureId(int id);

    [DllImport(dllName)]
    private static extern bool SetDefaultProfile(byte[] uri, int size);

    [DllImport(dllName)]
    private static extern void SetUnityVersion(byte[] version_str, int version_length);

    [DllImport(dllName)]
    private static extern void EnableDistortionCorrection(bool enable);

    [DllImport(dllName)]
    private static extern void EnableAutoDriftCorrection(bool enable);

    [DllImport(dllName)]
    private static extern void EnableElectronicDisplayStabilization(bool enable);

    [DllImport(dllName)]
    private static extern void SetNeckModelFactor(float factor);

    [DllImport(dllName)]
    private static extern void ResetHeadTracker();

    [DllImport(dllName)]
    private static extern int GetEventFlags();

    /// <summary>
    /// The three getters write into arrays passed in, so those arrays must hold what the native
    /// side writes: 13, 16 and 108 floats as allocated below.
    /// </summary>
    [DllImport(dllName)]
    private static extern void GetProfile(float[] profile);

    [DllImport(dllName)]
    private static extern void GetHeadPose(float[] pose);

    [DllImport(dllName)]
    private static extern void GetViewParameters(float[] viewParams);

    [DllImport(dllName)]
    private static extern void Pause();

    [DllImport(dllName)]
    private static extern void Resume();

    [DllImport(dllName)]
    private static extern void Stop();
    #endregion  // GvrApi native methods

    #region BaseAndroidDevice interface
    public override void SetDistortionCorrectionEnabled(bool enabled) {
      EnableDistortionCorrection(enabled);
    }

    public override void SetNeckModelScale(float scale) {
      SetNeckModelFactor(scale);
    }

    public override void SetAutoDriftCorrectionEnabled(bool enabled) {
      EnableAutoDriftCorrection(enabled);
    }

    public override void SetElectronicDisplayStabilizationEnabled(bool enabled) {
      EnableElectronicDisplayStabilization(enabled);
    }

    /// <summary>
    /// The URI goes over as UTF-8 bytes with an explicit length, and the native result is returned
    /// unchanged.
    /// </summary>
    public override bool SetDefaultDeviceProfile(Uri uri) {
      byte[] arr = Encoding.UTF8.GetBytes(uri.ToString());
      return SetDefaultProfile(arr, arr.Length);
    }

    public override void Init() {
      byte[] arr = Encoding.UTF8.GetBytes(Application.unityVersion);
      SetUnityVersion(arr, arr.Length);
      Start();
    }

    public override void UpdateState() {
      ProcessEvents();

      GetHeadPose(headData);

      ExtractMatrix(ref headView, headData, 0);
      // GetHeadPose fills 16 floats, one matrix; the inverse of that view matrix becomes the head
      // pose.
      headPose.SetRightHanded(headView.inverse);
    }

    public override void UpdateScreenData() {
      // Update the viewer and device params.
      UpdateProfile();

      if (debugDisableNativeProjections) {
        ComputeEyesFromProfile();
      } else {
        // Use the eye parameters reported by the native layer.
        UpdateView();
      }
      // Set after either path, marking the profile and eye data as refreshed.
      profileChanged = true;
    }

    public override void Recenter() {
      ResetHeadTracker();
    }

    public override void PostRender(RenderTexture stereoScreen) {
      // The texture id has to be set before the plugin event is issued, because the event call
      // carries only an int id.
      SetTextureId((int)stereoScreen.GetNativeTexturePtr());
      GL.IssuePluginEvent(kRenderEvent);
    }

    public override void OnPause(bool pause) {
      if (pause) {
        Pause();
      } else {
        Resume();
      }
    }

    public override void OnApplicationQuit() {
      Stop();
      base.OnApplicationQuit();
    }
    #endregion  // BaseAndroidDevice interface

    #region Private members
    private float[] headData = new float[16];
    /// <summary>
    /// 108 floats is the layout UpdateView reads: six 4x4 matrices (96), two viewports (8), two
    /// orientations (2) and a texture size (2).
    /// </summary>
    private float[] viewData = new float[108];

    private float[] profileData = new float[13];

    // Default matrices
    private Matrix4x4 headView = new Matrix4x4();
    private Matrix4x4 leftEyeView = new Matrix4x4();
    private Matrix4x4 rightEyeView = new Matrix4x4();

    protected GvrDevice() {}
    #endregion

    #region protected members
    /// <summary>
    /// The booleans are overwritten on each poll, so they hold only what the latest flags reported.
    /// </summary>
    protected virtual void ProcessEvents() {
      int events = GetEventFlags();
      triggered = (events & kTriggered) != 0;
      tilted = (events & kTilted) != 0;
      backButtonPressed = (events & kVRBackButtonPressed) != 0;
      if ((events & kProfileChanged) != 0) {
        UpdateScreenData();
      }
    }
    #endregion

    /// <summary>
    /// Reads must follow the native buffer order exactly: eye views, then distorted and undistorted
    /// projections, viewports, orientations and texture size; idx advances 16 per matrix.
    /// </summary>
    private void UpdateView() {
      GetViewParameters(viewData);

      int idx = 0;

      idx = ExtractMatrix(ref leftEyeView, viewData, idx);
      idx = ExtractMatrix(ref rightEyeView, viewData, idx);
      leftEyePose.SetRightHanded(leftEyeView.inverse);
      rightEyePose.SetRightHanded(rightEyeView.inverse);

      idx = ExtractMatrix(ref leftEyeDistortedProjection, viewData, idx);
      idx = ExtractMatrix(ref rightEyeDistortedProjection, viewData, idx);
      idx = ExtractMatrix(ref leftEyeUndistortedProjection, viewData, idx);
      idx = ExtractMatrix(ref rightEyeUndistortedProjection, viewData, idx);

      leftEyeUndistortedViewport.Set(viewData[idx], viewData[idx + 1], viewData[idx + 2], viewData[idx + 3]);
      // The buffer holds one viewport per eye, so the distorted and undistorted viewports end up
      // equal.
      leftEyeDistortedViewport = leftEyeUndistortedViewport;
      idx += 4;
      rightEyeUndistortedViewport.Set(viewData[idx], viewData[idx + 1], viewData[idx + 2], viewData[idx + 3]);
      rightEyeDistortedViewport = rightEyeUndistortedViewport;
      idx += 4;

      // Orientations arrive as floats in the buffer and are truncated to int.
      leftEyeOrientation = (int)viewData[idx];
      rightEyeOrientation = (int)viewData[idx + 1];
      idx += 2;

      recommendedTextureSize = new Vector2(viewData[idx], viewData[idx + 1]);
      idx += 2;
    }

    private void UpdateProfile() {
      GetProfile(profileData);

      GvrProfile.Viewer viewer = new GvrProfile.Viewer();
      GvrProfile.Screen screen = new GvrProfile.Screen();

      // Viewer field of view
      viewer.maxFOV.outer = profileData[0];
      viewer.maxFOV.upper = profileData[1];
      viewer.maxFOV.inner = profileData[2];
      viewer.maxFOV.lower = profileData[3];

      // Screen
      screen.width = profileData[4];
      screen.height = profileData[5];
      screen.border = profileData[6];

      // Viewer
      viewer.lenses.separation = profileData[7];
      viewer.lenses.offset = profileData[8];
      viewer.lenses.screenDistance = profileData[9];
      viewer.lenses.alignment = (int)profileData[10];

      viewer.distortion.Coef = new float[] { profileData[11], profileData[12] };

      Profile.screen = screen;
      Profile.viewer = viewer;

      float[] maxLeftEyeFov = new float[4]; // left, right, bottom, top order
      Profile.GetLeftEyeNoLensTanAngles(maxLeftEyeFov);
      float maxRadius = GvrProfile.GetMaxRadius(maxLeftEyeFov);

      // This runs after Profile.screen and Profile.viewer are replaced, so the tan angles and max
      // radius come from the newly read values.
      Profile.viewer.inverse = GvrProfile.ApproximateInverse(Profile.viewer.distortion, maxRadius);
    }

    /// <summary>
    /// Fills mat row by row from data starting at i and returns i + 16, so calls can be chained; a
    /// first call at 0 reads data[0..15] and returns 16 for the next.
    /// </summary>
    private static int ExtractMatrix(ref Matrix4x4 mat, float[] data, int i = 0) {
      for (int row = 0; row < 4; ++row) {
        for (int col = 0; col < 4; ++col, ++i) {
          mat[row, col] = data[i];
        }
      }
      return i;
    }
  }
}
