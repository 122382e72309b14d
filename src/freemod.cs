public class freemod {

    // 0 while no screen grab is under way.
    public static int grabscreen = 0;
}
