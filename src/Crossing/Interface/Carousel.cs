/*
 * Scales the children of a ScrollRect's content by their distance from this object's position,
 * largest at the center, and lifts the nearest child above the others. Populate caches the
 * children and gives each one its own Canvas and GraphicRaycaster. Update rebuilds that cache
 * whenever a child is gone or the child count changes. It then rescales every child and sets
 * sorting so that only the nearest one overrides its canvas order.
 */
namespace Crossing.Interface
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(ScrollRect))]
    public class Carousel : FullInspector.BaseBehavior
    {
        public float MaxDistance;
        public float MaxScale;

        private ScrollRect scrollRect;
        private RectTransform rectTransform;
        private Canvas canvas;

        /// <summary>
        /// Both arrays start empty so Update's loops do nothing until Populate fills them, and
        /// their entries stay index-aligned.
        /// </summary>
        private RectTransform[] children = new RectTransform[]{};
        private Canvas[] childCanvases = new Canvas[]{}; 
        
        private void Start()
        {
            this.scrollRect = GetComponent<ScrollRect>();
            // Starts the scroll at its left end.
            this.scrollRect.horizontalNormalizedPosition = 0;
            this.rectTransform = GetComponent<RectTransform>();
            this.canvas = GetComponentInParent<Canvas>();
        }
        
        private void Populate()
        {
            // Unity calls OnEnable before Start, so the first Populate finds no cached ScrollRect
            // and returns here. The first Update then repopulates because the child counts differ.
            if (!this.scrollRect || !this.scrollRect.content)
            {
                return;
            }
            
            this.children = new RectTransform[this.scrollRect.content.childCount];
            this.childCanvases = new Canvas[scrollRect.content.childCount]; 
            for(int i = 0; i < this.scrollRect.content.childCount; i++)
            {
                this.children[i] = this.scrollRect.content.GetChild(i) as RectTransform;
                Canvas childCanvas = this.children[i].GetComponent<Canvas>();
                if (!childCanvas)
                {
                    childCanvas = this.children[i].gameObject.AddComponent<Canvas>();
                }
                // A nested Canvas needs its own GraphicRaycaster for the elements under it to keep
                // receiving UI events.
                GraphicRaycaster childRaycaster = this.children[i].GetComponent<GraphicRaycaster>();
                if (!childRaycaster)
                {
                    childRaycaster = this.children[i].gameObject.AddComponent<GraphicRaycaster>();
                }
                this.childCanvases[i] = childCanvas;
            }
        }
        
        private void Update()
        {
            for (int i = 0; i < this.children.Length; i++)
            {
                if (!this.children[i])
                {
                    this.Populate();
                    return;
                }
            }

            if (this.children.Length != this.scrollRect.content.childCount)
            {
                this.Populate();
                return;
            }

            if (this.children.Length == 0)
            {
                return;
            }
            
            Vector3 rectTransformPosition = this.rectTransform.position;
            
            // Get the index of the element closest to the center so we can open it in the child canvases
            int closestIndex = 0;
            // Because the search is seeded with child 0 and uses a strict less-than, ties keep the
            // lower index.
            float closestDistance = (this.children[0].position - rectTransformPosition).sqrMagnitude;
            
            for (int i = 0; i < this.children.Length; i++)
            {
                RectTransform child = this.children[i];        
                float distance = (child.position - rectTransformPosition).sqrMagnitude;
                
                // Scaling based on distance to center
                float normalized = distance / this.MaxDistance;
                // distance is squared, so MaxDistance is in squared units. Lerp clamps, so
                // distance 0 gives MaxScale and anything at or beyond MaxDistance gives 1. For
                // example, MaxScale 1.5, MaxDistance 100 and squared distance 50 give 1.25.
                float scale = Mathf.Lerp(this.MaxScale, 1, normalized);
                
                // Apply scaling
                child.localScale = Vector3.one * scale;

                // Get closest
                if (distance < closestDistance)
                {
                    closestIndex = i;
                    closestDistance = distance;
                }
            }
            
            // Sort out open state for all child canvases
            for (int i = 0; i < this.children.Length; i++)
            {
                // Only the nearest child overrides sorting, on the parent's sorting layer and one
                // order above it. The other children draw as part of the parent canvas.
                this.childCanvases[i].overrideSorting = closestIndex == i;
                // If we want to allow the child canvas to render ABOVE the carousel, give it a higher sorting order 
                if (closestIndex == i)
                {
                    this.childCanvases[i].sortingLayerID = this.canvas.sortingLayerID;
                    this.childCanvases[i].sortingOrder = this.canvas.sortingOrder+1;
                }
            }
            
        }

        private void OnEnable()
        {
            this.Populate();
        }
    }
}
