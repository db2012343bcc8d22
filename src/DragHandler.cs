/*
 * Declares the delegate type through which drag events with an id are passed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public delegate void DragHandler(PointerEventData eventData, int id); //拖拽的委托，拖拽类型和拖拽操作将全部通过委托的方式来触发
