//新手指引步骤
public enum EnumNewValue
{
    civilian_recruitment_button = 4002,//酒馆免费招募按钮
}
