using Talnotor.DataTemplates;
using UnityEngine;

public interface IDragDropItem
{
    bool IsCanDrag();
    BaseData GetData();
    void UpdateByData(BaseData data);
    void DisableInteract();
    Vector2 GetSize();
    void OnDropOutSucces(BaseData data);
}
