/*
 * Gives each type T one shared instance, built with its parameterless constructor the first time
 * Instance is read.
 */
using UnityEngine;

public  class SharedInstance<T> where T  : new()
{
    static T m_Instance = default(T);

    public static T Instance
    {
        get
        {
            if(m_Instance == null)
            {
                m_Instance = new T();
            }
            return m_Instance;
        }
    }


}
