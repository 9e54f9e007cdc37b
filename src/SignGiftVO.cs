/*
 * Shape decoded from the sign-in info response: the action result, the per-day awards and the
 * remaining time ctime.
 */
using System.Collections.Generic;

public class SignGiftVO
{
    public ActionResult actionResult;
    public List<ServiceGiftVO> dayAwardList;
    public int ctime;
}
