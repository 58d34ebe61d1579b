// Replacement for the path-finding library (SimpleAI), written from the game's calls: prepares the walk grid
// once the level's obstacles are in (Init), giving cells next to obstacles their extra cost and measuring the
// ground heights; with m_rasterizeEveryFrame the costs are worked out again every frame.
using UnityEngine;

namespace SimpleAI.Navigation
{
    public class ObstacleGridComponent : MonoBehaviour
    {
        public bool m_show = false;
        public bool m_rasterizeEveryFrame = false;

        public void Init()
        {
            PathGridComponent gridComponent = GetComponent<PathGridComponent>();
            if (gridComponent == null)
            {
                return;
            }
            gridComponent.PathGrid.SetCellCost();
            if (gridComponent.UseHeightCell)
            {
                gridComponent.PathGrid.InitHeight();
            }
        }

        void Update()
        {
            if (m_rasterizeEveryFrame)
            {
                PathGridComponent gridComponent = GetComponent<PathGridComponent>();
                if (gridComponent != null)
                {
                    gridComponent.PathGrid.SetCellCost();
                }
            }
        }
    }
}
