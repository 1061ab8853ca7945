using UnityEngine;

public class BaseConfigurable : ConfigurableObject
{
    public override void CreateNewConfiguration()
    {
        // The clean step already reaches every child, so children are cleared before each builds
        // its own configuration.
        CleanConfiguration();

        // create configuration data for all configurable object's in self and children
        ConfigurableObject[] objs = gameObject.GetComponentsInChildren<ConfigurableObject>();
        foreach(ConfigurableObject obj in objs)
        {
            // GetComponentsInChildren also returns components on this GameObject. A nested
            // BaseConfigurable cascades again, so deeper objects can be called more than once.
            if(obj == this) // making sure not to recurse infinitely
            {
                continue;
            }

            obj.CreateNewConfiguration();
        }
    }

    public override void CleanConfiguration()
    {
        base.CleanConfiguration();

        // clean configuration data for all configurable object's in self and children
        ConfigurableObject[] objs = gameObject.GetComponentsInChildren<ConfigurableObject>();
        foreach(ConfigurableObject obj in objs)
        {
            if(obj == this) // making sure not to recurse infinitely
            {
                continue;
            }

            obj.CleanConfiguration();
        }
    }
}
