/*
 * Shows or hides the next and prev arrows to match the panel manager's current panel, whose index
 * is read as running from 1 to the manager's child count.
 */
using UnityEngine;

public class SetasSelecao : MonoBehaviour
{
    public UIPanelManager panelManager;
    public GameObject arrowNext;
    public GameObject arrowPrev;

    private int totalPanels;

    void Start()
    {
        totalPanels = panelManager.transform.GetChildCount();
    }

    /// <summary>
    /// Moving forward makes going back possible, so this reveals the prev arrow; ArrowPrev does the
    /// same for next.
    /// </summary>
    void ArrowNext()
    {
        arrowPrev.SetActiveRecursively(true);
    }

    void ArrowPrev()
    {
        arrowNext.SetActiveRecursively(true);
    }

    void Update()
    {
        // The active checks let a branch act only when an arrow is out of step, so the arrows are
        // not toggled again every frame.
        if (panelManager.CurrentPanel.index == totalPanels && arrowNext.active == true)
        {
            arrowNext.SetActiveRecursively(false);
            arrowPrev.SetActiveRecursively(true);
        }
        else if (panelManager.CurrentPanel.index == 1 && arrowPrev.active == true)
        {
            arrowNext.SetActiveRecursively(true);
            arrowPrev.SetActiveRecursively(false);
        }
        else if (panelManager.CurrentPanel.index > 1 && panelManager.CurrentPanel.index < totalPanels)
        {
            if (arrowNext.active == false || arrowPrev.active == false)
            {
                arrowNext.SetActiveRecursively(true);
                arrowPrev.SetActiveRecursively(true);
            }
        }
    }
}
