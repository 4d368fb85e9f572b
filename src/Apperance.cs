/*
 * Serializable appearance data: items pairing an id with an AVATARPART, plus Act.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class Apperance
{
    [Serializable]
    public class ApperanceItem
    {
        public string id;
        public AVATARPART part;
    }

    public List<ApperanceItem> items;
    public int Act;
}
