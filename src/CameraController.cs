using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// The battle and lobby view: zoom, projection, angle, the room it is kept in, and the unit it follows.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        public Camera mainCamera;

        [Header("Follow")]
        public bool isFollowCamera;
        public bool isCutScene;
        public UnitMovement targetUnitMovement;
        public MapNode followCameraMapNode;

        [Header("Bounds")]
        public RoomModel roomData;

        public void SetCameraSize(float size)
        {
            mainCamera.orthographicSize = size;
        }

        public void SetCameraProjection(bool orthographic)
        {
            mainCamera.orthographic = orthographic;
        }

        /// <summary>
        /// The room the view is kept in (AdjustCameraBound).
        /// </summary>
        public void SetCameraBounds(RoomModel roomData)
        {
            this.roomData = roomData;
        }

        public void SetCameraAngle(CameraAngleType cameraAngleType)
        {
            throw new System.NotImplementedException("issue 6");
        }

        public void SetCameraPosition(MapNode mapNode)
        {
            throw new System.NotImplementedException("issue 6");
        }

        public void AdjustCameraBound()
        {
            throw new System.NotImplementedException("issue 6");
        }

        /// <summary>
        /// Moves the view to position (a fallen nexus) over the given seconds.
        /// </summary>
        public void StageClear(Vector3 position, float duration)
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
