/*
 * Returns a new list holding the input items in random order by inserting each item at a random
 * index.
 */
using System;
using System.Collections.Generic;

public class MarketAssistants
{
    public static List<T> RandomSortList<T>(List<T> ListT) {
        Random random = new Random();
        List<T> newList = new List<T>();
        foreach (T item in ListT)
        {
            //生成随机序列的,将其插入新序列
            newList.Insert(random.Next(newList.Count + 1), item);
        }
        return newList;
    }

}
