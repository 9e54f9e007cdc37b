/// <summary>
/// Base for scripted UI items that render their Data in CommitData. Setting Data before Start only
/// marks it invalid. Start then disables the component and validates, which commits once and raises
/// onValidate. After Start, each Data set commits at once without raising onValidate. The Call
/// overloads find a method by name through reflection, using the arguments' runtime types as the
/// signature, and return null when none matches.
/// </summary>
public class UIScriptBehaviour : UnityEngine.MonoBehaviour {

    public TypeEventHandler onTrigger;

    public VoidEventHandler onValidate;

    protected bool mIsStart;

    protected bool mInvalidate;

    protected object mData;

    protected virtual void Start () {
		mIsStart = true;
		enabled = false;
        Validate();
    }

    protected virtual void CommitData()
    {
    }

    public virtual void Validate()
    {
        if (mInvalidate) {
            mInvalidate = false;
            CommitData();
			if (onValidate != null) {
				onValidate();
			}
        }
    }

    public virtual void InvalidNow()
    {
		if (mIsStart) {
			CommitData();
		} else {
			mInvalidate = true;
        }
    }

	public virtual object Data
    {
        get {
            return mData;
        }
        set {
            mData = value;
            InvalidNow();
        }
    }

	public object Call(string name)
	{
		System.Reflection.MethodInfo method = WP.Plugins.Helper.GetMethod(GetType(), name, null);
		if (method != null) {
			return method.Invoke(this, null);
		}
		return null;
	}

	public object Call(string name, object parameter)
	{
		// A null parameter throws here, since its runtime type is read to build the signature.
		System.Type[] types = { parameter.GetType() };
		object[] parameters = { parameter };
		System.Reflection.MethodInfo method = WP.Plugins.Helper.GetMethod(GetType(), name, types);
		if (method != null) {
			return method.Invoke(this, parameters);
		}
		return null;
	}

	public object Call(string name, object[] parameters)
	{
		// Each element must be non-null, because its runtime type becomes part of the signature.
		System.Type[] types = new System.Type[parameters.Length];
		for (int i = 0; i < parameters.Length; ++i) {
			types[i] = parameters[i].GetType();
		}
		System.Reflection.MethodInfo method = WP.Plugins.Helper.GetMethod(GetType(), name, types);
		if (method != null) {
			return method.Invoke(this, parameters);
		}
		return null;
	}
}
