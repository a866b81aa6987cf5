/*
 * Keeps a stack of Data entries, each holding screen data, an image URL, a name and a details
 * screen type, and raises an event on every push, pop and clear so listeners can follow the stack
 * without reading it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class BreadcrumbModel : MonoBehaviour
{
    public event Action<Data> onPush;
    public event Action<int, Data> onPop;
    public event Action onClear;

    private Stack<Data> stack = new Stack<Data>();

    public class Data
    {
        public object screenData;
        public string imageUrl;
        public string name;
        public HardCodedEvleniaData.DetailsScreenType detailsScreenType;
    }
    
    public void Push(Data data)
    {
        stack.Push(data);

        if (onPush != null)
        {
            onPush(data);
        }
    }

    public Data Pop()
    {
        // On an empty stack this throws, since Stack<T>.Pop does, and no event is raised.
        Data data = stack.Pop();

        if (onPop != null)
        {
            onPop(1, data);
        }

        return data;
    }

    /// <summary>
    /// Removes the top nth entries and returns the last one removed; with entries C, B, A from the
    /// top, getNth(2) removes C and B, returns B and reports 2 to onPop.
    /// </summary>
    public Data getNth(int nth)
    {
        Data data = null;

        // Asking for more entries than exist returns null and leaves the stack untouched.
        if (nth > stack.Count)
        {
            return data;
        }

        for (int i = 0; i < nth; ++i)
        {
            data = stack.Pop();
        }

        if (onPop != null)
        {
            onPop(nth, data);
        }

        return data;
    }

    public int Count
    {
        get
        {
            return stack.Count;
        }
    }

    public void Clear()
    {
        stack.Clear();

        if (onClear != null)
        {
            onClear();
        }
    }
}
