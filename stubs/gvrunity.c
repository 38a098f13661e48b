/* Stand-in for the VR SDK's native plugin "gvrunity" (a device). It keeps its state and prints
   each call; the head turns a little on every read; the view is computed from one built-in
   viewer profile. Built by the build next to the program and the tests. */
#include <math.h>
#include <stdio.h>
#include <string.h>

#define PROFILE_CHANGED (1 << 2)
#define PIXELS_PER_METRE 17455.0f

/* maxFOV outer, upper, inner, lower (degrees); screen width, height, border (m);
   lenses separation, offset, screen distance (m), alignment; distortion k1, k2 */
static float profile[13] = {40, 40, 40, 40, 0.110f, 0.062f, 0.003f, 0.064f, 0.035f, 0.039f, 0, 0.34f, 0.55f};
static int events;
static float yaw;

static void say(const char *call, float value) {
  printf("gvrunity: %s %g\n", call, value);
  fflush(stdout);
}

static float tan_deg(float degrees) { return tanf(degrees * (float)M_PI / 180); }

/* Row by row, as GvrDevice reads it. */
static float *frustum(float *m, float left, float right, float bottom, float top) {
  const float n = 0.1f, f = 1000;
  memset(m, 0, 16 * sizeof(float));
  m[0] = 2 / (right - left);
  m[2] = (right + left) / (right - left);
  m[5] = 2 / (top - bottom);
  m[6] = (top + bottom) / (top - bottom);
  m[10] = -(f + n) / (f - n);
  m[11] = -2 * f * n / (f - n);
  m[14] = -1;
  return m + 16;
}

static float *eye_view(float *m, float x) {
  memset(m, 0, 16 * sizeof(float));
  m[0] = m[5] = m[10] = m[15] = 1;
  m[3] = x;
  return m + 16;
}

void SetUnityVersion(const char *version, int length) {
  printf("gvrunity: SetUnityVersion %.*s\n", length, version);
  fflush(stdout);
}

void Start(void) {
  say("Start", 0);
  events |= PROFILE_CHANGED;
}

int SetDefaultProfile(const char *uri, int size) {
  printf("gvrunity: SetDefaultProfile %.*s\n", size, uri);
  fflush(stdout);
  events |= PROFILE_CHANGED;
  return 1;
}

void EnableDistortionCorrection(int enable) { say("EnableDistortionCorrection", enable); }
void EnableAutoDriftCorrection(int enable) { say("EnableAutoDriftCorrection", enable); }
void EnableElectronicDisplayStabilization(int enable) { say("EnableElectronicDisplayStabilization", enable); }
void SetNeckModelFactor(float factor) { say("SetNeckModelFactor", factor); }
void SetTextureId(int id) { say("SetTextureId", id); }
void Pause(void) { say("Pause", 0); }
void Resume(void) { say("Resume", 0); }
void Stop(void) { say("Stop", 0); }

void ResetHeadTracker(void) {
  yaw = 0;
  say("ResetHeadTracker", yaw);
}

/* Each event is reported once. */
int GetEventFlags(void) {
  int flags = events;
  events = 0;
  return flags;
}

void GetProfile(float *out) { memcpy(out, profile, sizeof profile); }

/* A view matrix turned by yaw about the vertical axis; each read turns it by one degree. */
void GetHeadPose(float *m) {
  yaw += (float)M_PI / 180;
  say("GetHeadPose yaw", yaw);
  memset(m, 0, 16 * sizeof(float));
  m[0] = m[10] = cosf(yaw);
  m[2] = -sinf(yaw);
  m[8] = sinf(yaw);
  m[5] = m[15] = 1;
}

/* Eye views, distorted and undistorted projections, viewports, orientations, texture size. */
void GetViewParameters(float *v) {
  float outer = tan_deg(profile[0]), upper = tan_deg(profile[1]), inner = tan_deg(profile[2]), lower = tan_deg(profile[3]);
  float width = profile[4], height = profile[5], border = profile[6], half = profile[7] / 2, distance = profile[9];
  float left = -(width / 2 - half) / distance, right = half / distance;
  float bottom = -(profile[8] - border) / distance, top = (height - profile[8] + border) / distance;
  float *m = eye_view(v, half);
  m = eye_view(m, -half);
  m = frustum(m, -outer, inner, -lower, upper);
  m = frustum(m, -inner, outer, -lower, upper);
  m = frustum(m, left, right, bottom, top);
  m = frustum(m, -right, -left, bottom, top);
  float viewports[8] = {0, 0, 0.5f, 1, 0.5f, 0, 0.5f, 1};
  memcpy(m, viewports, sizeof viewports);
  m[8] = m[9] = 0;
  m[10] = width * PIXELS_PER_METRE;
  m[11] = height * PIXELS_PER_METRE;
  say("GetViewParameters", 0);
}
