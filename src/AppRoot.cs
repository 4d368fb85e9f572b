/*
 * Two static fields, MainScene and MainUser, readable from anywhere without an instance.
 */
using UnityEngine;


public class AppRoot  {
    public static Scene MainScene;
    public static User MainUser;
}
