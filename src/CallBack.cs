/// Callback without arguments

public delegate void CallBack();
