/*
 * Shows short-lived "+n"/"-n" labels for heal and damage amounts. Each AddValue spawns a
 * FloatingValue from the prefab, colors it, and starts a coroutine that waits showTime, fades the
 * label's alpha to zero and destroys it. The list floatingValues and the routines dictionary track
 * live labels and their coroutines. CreateValue evicts the oldest label once more than
 * maxValuesOnScreen exist, and Clear stops and destroys all of them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Talnotor.Helpers;

public class FloatingValue:MonoBehaviour
{
    [SerializeField]
    protected Text valueText;
    [SerializeField]
    protected Outline valueOutline;

    public string text
    {
        get { return valueText.text; }
        set { valueText.text = value; }
    }
    public Color color
    {
        get { return valueOutline.effectColor; }
        // The full color goes on the outline, but only its alpha is copied onto the text, so the
        // text keeps its own hue while fading along with the outline.
        set
        {
            valueOutline.effectColor = value;

            Color nColor = valueText.color;
            valueText.color = new Color(nColor.r, nColor.g, nColor.b, value.a);
        }
    }
}

public class FloatingValuesMgr:MonoBehaviour
{
    [SerializeField]
    protected RectTransform container;
    [SerializeField]
	private FloatingValue prefab;

    [SerializeField]
    protected float showTime = 2;
    [SerializeField]
    protected int maxValuesOnScreen = 3;
    [SerializeField]
    protected float valueHideTime = .5f;
    [SerializeField]
    protected Color healColor = Color.green;
    [SerializeField]
    protected Color dmgColor = Color.red;

    protected List<FloatingValue> floatingValues = new List<FloatingValue>();
    protected Dictionary<FloatingValue, Coroutine> routines = new Dictionary<FloatingValue, Coroutine>();

    public void AddValue(float value, string format = null)
    {
        // Only values above zero count as heal: 5 gives "+5", while -5 gives "-5" and 0 gives
        // "-0".
        AddValueInner(Mathf.Abs(value), value > 0, format);
    }
    public void AddValue(int value, string format = null)
    {
        AddValueInner(Mathf.Abs(value), value > 0, format);
    }

    public void Clear()
    {
        // All stops at the first false predicate; returning true makes it visit and stop every
        // coroutine.
        routines.All(x => { StopCoroutine(x.Value); return true; } );
        routines.Clear();

        floatingValues.ForEach(x => Destroy(x.gameObject));
        floatingValues.Clear();
    }

    protected FloatingValue CreateValue()
    {
        FloatingValue vFloating = Instantiate(prefab, container);
        vFloating.gameObject.transform.localScale = Vector3.one;
        vFloating.gameObject.SetActive(true);

        floatingValues.Add(vFloating);

        // With maxValuesOnScreen 3, the fourth label evicts floatingValues[0], the oldest one, and
        // stops its fade coroutine first.
        if(floatingValues.Count > maxValuesOnScreen)
        {
            FloatingValue vFirstValue = floatingValues[0];
            if(routines.ContainsKey(vFirstValue))
            {
                StopCoroutine(routines[vFirstValue]);
                routines.Remove(vFirstValue);
            }
            Destroy(vFirstValue.gameObject);
            floatingValues.Remove(vFirstValue);
        }

        return vFloating;
    }

    protected void AddValueInner(object value, bool heal, string format)
    {
        if (format.IsEmpty())
            format = "" + (heal ? "+" : "-") + "{0}";

        var vFloating = CreateValue();

        vFloating.text = string.Format(format, value);
        vFloating.color = heal ? healColor : dmgColor;

        if (!routines.ContainsKey(vFloating))
            routines.Add(vFloating, StartCoroutine(RemoveOnTimeOut(vFloating, showTime)));
    }

    protected IEnumerator RemoveOnTimeOut(FloatingValue obj, float timeout)
    {
        if (timeout > 0)
            yield return new WaitForSeconds(timeout);

        float vAlpha;
        Color vColor;

        while (obj.color.a > 0)
        {
            yield return new WaitForEndOfFrame();

            vColor = obj.color;
            // Alpha drops by deltaTime/valueHideTime per frame, so a fully opaque label fades out
            // in valueHideTime seconds (0.5 by default).
            vAlpha = Mathf.MoveTowards(vColor.a, 0f, Time.deltaTime / valueHideTime);

            obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, vAlpha);
		}

		routines.Remove(obj);
		floatingValues.Remove(obj);

		Destroy(obj.gameObject);
    }
}
