/*
 * Carries a response message as a ParamsWork, with Message marked SignedMember.
 */
namespace DataTransferObjects {
  public class Response_ParamsWork : ParamsWork {
    [SignedMember]
    public string Message { get; set; }

    public Response_ParamsWork() {
    }

    public Response_ParamsWork(string msg) {
      this.Message = msg;
    }

    /// <summary>
    /// Always true, so a null or empty Message still counts as valid.
    /// </summary>
    public override bool IsValid {
      get {
        return true;
      }
    }
  }
}
