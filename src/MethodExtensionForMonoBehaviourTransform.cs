using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
    //Makes it so you cant add the same component twice.
    //Look at the component and if theres nothing there add the component
    //If there is then dont do anything
    public static T GetOrAddComponent<T>(this Component child) where T : Component
    {
        T result = child.GetComponent<T>();
        // Unity's == is used rather than ??, because in the editor a missing component can come
        // back as a non-null placeholder.
        if (result == null)
        {
            result = child.gameObject.AddComponent<T>();
        }

        return result;
    }
}
