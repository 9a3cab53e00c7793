/*
 * A ScrollRect that passes drags it cannot scroll on to its ancestors. OnBeginDrag compares the
 * first movement's main axis with the enabled axes and sets routeToParent. OnDrag and OnEndDrag
 * then follow that choice until the gesture ends. OnInitializePotentialDrag always goes to the
 * ancestors and to this component.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class SubordinateScrollRect : ScrollRect
{
    /// <summary>
    /// Chosen per gesture in OnBeginDrag and cleared in OnEndDrag.
    /// </summary>
    private bool routeToParent = false;

    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        DoForParent<IInitializePotentialDragHandler>((parent) => { parent.OnInitializePotentialDrag(eventData); });
        base.OnInitializePotentialDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (routeToParent)
            DoForParent<IDragHandler>((parent) => { parent.OnDrag(eventData); });
        else
            base.OnDrag(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Example: with horizontal scrolling off, a first delta of (5, 2) is mostly sideways and
        // goes to the parents; equal deltas, or both axes enabled, keep the drag here.
        if ((!horizontal && Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y)) ||
            (!vertical && Math.Abs(eventData.delta.x) < Math.Abs(eventData.delta.y)))
            routeToParent = true;
        else
            routeToParent = false;

        if (routeToParent)
            DoForParent<IBeginDragHandler>((parent) => { parent.OnBeginDrag(eventData); });
        else
            base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (routeToParent)
            DoForParent<IEndDragHandler>((parent) => { parent.OnEndDrag(eventData); });
        else
            base.OnEndDrag(eventData);
        // Reset so the next gesture starts undecided.
        routeToParent = false;
    }

    /// <summary>
    /// Hands the event to every handler of type T on the parents, up to the root.
    /// </summary>
    private void DoForParent<T>(Action<T> action) where T : IEventSystemHandler
    {
        // Walks every ancestor up to the root and calls each matching component, so nested scroll
        // views all receive the event.
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            foreach (T handler in parent.GetComponents<T>())
            {
                action(handler);
            }
        }
    }
}
