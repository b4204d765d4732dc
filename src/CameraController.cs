using System.Collections;
using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// The battle and lobby view: zoom, projection, angle, the room it is kept in, and the unit it follows.
    /// The controller is the point on the ground the view looks at; mainCamera sits behind and above it.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        public Camera mainCamera;

        [Header("Follow")]
        public bool isFollowCamera;
        public bool isCutScene;
        public UnitMovement targetUnitMovement;
        public MapNode followCameraMapNode;
        public float followSpeed = 5f;

        [Header("Angle")]
        public float pitch = 40f;
        public float distance = 20f;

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

        /// <summary>
        /// The view looks down along a diagonal of the room: a tall room (vertical) one way, a wide one (horizontal) the other.
        /// </summary>
        public void SetCameraAngle(CameraAngleType cameraAngleType)
        {
            transform.rotation = Quaternion.Euler(0f, cameraAngleType == CameraAngleType.vertical ? -45f : 45f, 0f);
            mainCamera.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
            mainCamera.transform.localPosition = mainCamera.transform.localRotation * new Vector3(0f, 0f, -distance);
        }

        /// <summary>
        /// Looks at the centre of the cell of the current room.
        /// </summary>
        public void SetCameraPosition(MapNode mapNode)
        {
            transform.position = roomData.topLeft + new Vector3(mapNode.x + 0.5f, 0f, -mapNode.y - 0.5f);
        }

        /// <summary>
        /// Keeps the point looked at inside the room.
        /// </summary>
        public void AdjustCameraBound()
        {
            Vector3 position = transform.position;
            position.x = Mathf.Clamp(position.x, roomData.x, roomData.x + roomData.w);
            position.z = Mathf.Clamp(position.z, roomData.y, roomData.y + roomData.h);
            transform.position = position;
        }

        private void LateUpdate()
        {
            if (!isFollowCamera || isCutScene || targetUnitMovement == null || !targetUnitMovement.gameObject.activeInHierarchy)
            {
                return;
            }
            Vector3 target = targetUnitMovement.transform.position;
            target.y = 0f;
            transform.position = Vector3.Lerp(transform.position, target, Mathf.Clamp01(followSpeed * Time.deltaTime));
            followCameraMapNode = targetUnitMovement.mapNode;
            AdjustCameraBound();
        }

        /// <summary>
        /// Moves the view to position (a fallen nexus) over the given seconds.
        /// </summary>
        public void StageClear(Vector3 position, float duration)
        {
            isCutScene = true;
            StopAllCoroutines();
            StartCoroutine(MoveToHelper(new Vector3(position.x, 0f, position.z), duration));
        }

        private IEnumerator MoveToHelper(Vector3 position, float duration)
        {
            Vector3 start = transform.position;
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(start, position, t / duration);
                yield return null;
            }
            transform.position = position;
        }
    }
}
