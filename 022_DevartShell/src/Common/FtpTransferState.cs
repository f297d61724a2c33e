/*
 * Bundles the pieces of one asynchronous FTP operation so callbacks can share them: the request,
 * its pending IAsyncResult, the text received, a received flag, any caught exception and an opaque
 * origin object. It only stores these values and runs no logic.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Devart.Shell.Common
{
  internal class FtpTransferState
  {
    private object origin;
    private FtpWebRequest request;
    private string content;
    private bool isReceived;
    private IAsyncResult asyncResult;
    private Exception error;
    public object Origin { get { return origin; } set { origin = value; } }
    public FtpWebRequest Request
    { get { return request; } set { request = value; } }
    public string Content
    {
      get { return content; }
      set { content = value; }
    }
    public bool IsReceived
    {
      get { return isReceived; }
      set { isReceived = value; }
    }
    public IAsyncResult IAsyncResult
    {
      get { return asyncResult; }
      set { asyncResult = value; }
    }
    public Exception Error
    {
      get { return error; }
      set { error = value; }
    }
  }
}
