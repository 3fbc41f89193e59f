/*
 * Sizes a LayoutElement to fit its content. The minimum width and height become the largest width
 * and the largest height among the direct RectTransform children, measured separately, so children
 * of 100x20 and 50x80 give 100x80.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LayoutElementFitter : MonoBehaviour {
    [SerializeField] protected bool MonitorLayoutChanges;

    private IEnumerator LayoutUpdate() {
        // Waiting for the end of the frame lets the layout compute child rects before the first
        // measurement.
        yield return new WaitForEndOfFrame();
        UpdateLayoutElement();
        // The flag is checked on each pass, so clearing it stops monitoring; while it is set, the
        // size is measured again every fixed update.
        while (MonitorLayoutChanges) {
            yield return new WaitForFixedUpdate();
            UpdateLayoutElement();
        }
    }

    protected virtual void UpdateLayoutElement() {
        var layoutElement = GetComponent<LayoutElement>();

        if (layoutElement != null) {
            var preferredSize = Vector2.zero;
            for (var i = 0; i < transform.childCount; i++) {
                if (transform.GetChild(i).transform is RectTransform child) {
                    preferredSize.x = child.rect.size.x > preferredSize.x ? child.rect.size.x : preferredSize.x;
                    preferredSize.y = child.rect.size.y > preferredSize.y ? child.rect.size.y : preferredSize.y;
                }
            }

            layoutElement.minWidth  = preferredSize.x;
            layoutElement.minHeight = preferredSize.y;
        }
    }

    private void Start() {
        StartCoroutine(LayoutUpdate());
    }
}
