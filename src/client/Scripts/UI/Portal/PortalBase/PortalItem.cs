/*
 * Portal entry that holds one BaseData for GetData to return and shows a title set through
 * SetTitle.
 */
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;

public class PortalItem : MonoBehaviour
{
    public Text titleText;


    private BaseData data;

    private void Start()
    {
    }

    private void Update()
    {

    }

    public void UpdateByData(BaseData data)
    {
        // The reference is stored before the null check, so passing null clears what GetData
        // returns.
        this.data = data;

        if (data == null)
        {
            return;
        }
    }

    public void SetTitle(string text)
    {
        titleText.text = text;
    }

    public BaseData GetData()
    {
        return data;
    }
}
