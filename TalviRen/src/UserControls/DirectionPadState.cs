namespace TalviRen.UserControls
{
   /// <summary>
   /// What a mouse drag on ucDirectionPad is doing.
   /// </summary>
   public enum DirectionPadState
   {
      None,
      DraggingRotationHandle
   }
}
