// Stand-in for the Unity engine: Camera, a plain perspective camera over a fixed 1920x1080 screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        // Vertical field of view in degrees.
        const float fieldOfView = 60f;
        const float nearClipPlane = 0.3f;

        public Camera()
        {
            all.Add(this);
        }

        // The first enabled camera (in creation order) on an active object. The game switches cameras by
        // activating one camera's object and deactivating the other's (CameraManager).
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => !c);
                foreach (Camera c in all)
                {
                    if (c.enabled && c.gameObject.activeInHierarchy)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return 1920; }
        }

        public int pixelHeight
        {
            get { return 1080; }
        }

        float TanHalfFov
        {
            get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
        }

        float Aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        // x, y in 0..1 across the view (bottom left is 0, 0), z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = local.x / (local.z * TanHalfFov * Aspect);
            float y = local.y / (local.z * TanHalfFov);
            return new Vector3((x + 1) / 2, (y + 1) / 2, local.z);
        }

        // x, y in pixels (bottom left is 0, 0), z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        // The ray from the near plane through the screen point (pixels).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (pos.x / pixelWidth * 2 - 1) * TanHalfFov * Aspect;
            float y = (pos.y / pixelHeight * 2 - 1) * TanHalfFov;
            Vector3 onNearPlane = transform.rotation * new Vector3(x * nearClipPlane, y * nearClipPlane, nearClipPlane);
            return new Ray(transform.position + onNearPlane, onNearPlane.normalized);
        }
    }
}
