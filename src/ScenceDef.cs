/*
 * Table row extending TableDef with Stage_ID, Buttom_ID and Background_ID strings.
 */
using UnityEngine;

public class ScenceDef : TableDef {
    public string Stage_ID;
    public string Buttom_ID;
    public string Background_ID;
}
