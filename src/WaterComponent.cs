/*
 * Sets up a water tile as a thing. InitWater runs the thing initializer, can tint the renderer's
 * material and shows the foam edges chosen by an edge code. SetAnimationType hides all four edges,
 * enables the subset for that code and stores the code in waterType.
 */
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class WaterComponent : ThingComponent
    {
        public bool useDynamicColor;
        public Color waterColor;
        public Renderer waterRenderer;
        public int waterType;
        public bool useWaterFoam = true;

        public GameObject upEdge;
        public GameObject rightEdge;
        public GameObject downEdge;
        public GameObject leftEdge;

        public WaterComponent ()
        {
        }

        public void InitWater(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, int animationType){
            this.Init(roomData, mapNode, thingOp);
            if(this.useDynamicColor){
                // Renderer.material gives this renderer its own material instance, so the tint
                // does not spread to other tiles sharing the asset.
                this.waterRenderer.material.color = waterColor;
            }

            // With foam off, SetAnimationType is not called and waterType keeps its previous
            // value.
            if(this.useWaterFoam){
                this.SetAnimationType(animationType);
            }
        }

        public void SetAnimationType(int animationType)
        {
            // All edges start hidden, so a repeated call leaves only the new set visible. Code 6,
            // or any code not listed, ends with no edge shown.
            upEdge.SetActive(false);
            rightEdge.SetActive(false);
            downEdge.SetActive(false);
            leftEdge.SetActive(false);

            // 면
            if (animationType == 1)
            {
                // all edge
                upEdge.SetActive(true);
                rightEdge.SetActive(true);
                downEdge.SetActive(true);
                leftEdge.SetActive(true);
            }
            // 상
            else if (animationType == 2)
            {
                // right, down, left edge
                rightEdge.SetActive(true);
                downEdge.SetActive(true);
                leftEdge.SetActive(true);
            }
            else if (animationType == 3)
            {
                // right, left edge
                rightEdge.SetActive(true);
                leftEdge.SetActive(true);
            }
            // 우
            else if (animationType == 4)
            {
                // left, down edge
                leftEdge.SetActive(true);
                downEdge.SetActive(true);
            }
            else if (animationType == 5)
            {
                // up edge
                upEdge.SetActive(true);
            }
            else if (animationType == 6)
            {
                // none edge = islend
            }
            this.waterType = animationType;
        }
    }

}
