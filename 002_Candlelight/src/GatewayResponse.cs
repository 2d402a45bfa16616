using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GatewayResponse
{
    private JSONClass _data;
    private List<string> _errors;

    public GatewayResponse(JSONClass data, List<string> errors)
    {
        _data = data;
        _errors = errors;
    }

    public JSONClass Data
    {
        get
        {
            return _data;
        }
    }

    public List<string> Errors
    {
        get
        {
            return _errors;
        }
    }

    public bool HaveErrors()
    {
        // A null error list, as a successful reply gives, counts as no errors.
        return (Errors != null && this.Errors.Count > 0);
    }
}
