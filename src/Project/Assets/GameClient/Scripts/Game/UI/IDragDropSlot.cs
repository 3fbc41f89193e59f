using Talnotor.DataTemplates;

// A slot that a DragDropItem can be dropped on: it holds one BaseData.
public interface IDragDropSlot
{
    BaseData GetData();
    bool UpdateByData(BaseData data);
}
