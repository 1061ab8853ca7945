using UnityEngine;

/// 
/// Attribute class for declaring a variable should be shown in the inspector, but
/// the variable should only be able to be used in the inspector.  If the variable
/// is attached with this attribute, the variable is not editable in the inspector
/// view.
/// 
public class ShowOnlyAttribute : PropertyAttribute
{

}
