/// <summary>
/// Parameterless and single-argument delegate types for general callbacks.
/// </summary>
public delegate void Call();
public delegate void Call<T>(T value);

// Template delegate for callback functions that is reusable.
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
