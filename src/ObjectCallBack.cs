/// CallBack with arguments


public delegate void ObjectCallBack( object sender );
