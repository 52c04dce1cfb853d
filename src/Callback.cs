/// <summary>
/// Plain callbacks the screens hand to each other: no argument, one or two arguments.
/// </summary>
public delegate void Callback();

public delegate void Callback<T>(T arg);

public delegate void Callback<T, U>(T arg1, U arg2);
